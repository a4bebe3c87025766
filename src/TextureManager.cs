/*
 * Maps game enums to sprite name strings through GetTexture overloads, and builds glow outlines
 * for textures. The switch overloads return a fixed name per value, with a fallback for unlisted
 * values: inf_inf for event kinds and an empty string elsewhere. Skill names are built from the
 * enum member name, so renaming a SkillID member changes the sprite name looked up.
 */
using UnityEngine;
using GUIJalrizo;


public static class TextureManager
{
    public static string GetTexture(EKind kind)
    {
        switch (kind)
        {

            #region set fight icon
            // Won and lost map to the same icon whether the player or the opponent is the subject;
            // only the outcome picks the sprite.
            case EKind.FIGHT_USER_WON:      // player won
                return "inf_bat_vic";

            case EKind.FIGHT_USER_LOOSE:    // player loose
                return "inf_bat_los";

            case EKind.FIGHT_OPPONENT_WON:  // opponent won
                return "inf_bat_vic";

            case EKind.FIGHT_OPPONENT_LOOSE: // opponent loose
                return "inf_bat_los";

            #endregion

            case EKind.SHROOMS_CAVE_SUCCESS:
                return "inf_cav_vic";

            case EKind.SHROOMS_CAVE_FAIL:
                return "inf_cav_los";

            case EKind.QUEST_SUCCESS:
                return "inf_que_vic";

            case EKind.QUEST_FAIL:
                return "inf_que_los";

            case EKind.GUARD_FINISHED:
                return "inf_guard";

            case EKind.GIFT:
                return "inf_gift";

            case EKind.FIGHT_USER_DRAW:
                return "inf_draw";

            case EKind.FIGHT_OPPONENT_DRAW:     // opponent draw
                return "inf_draw";

            case EKind.FIGHT_ZOMBIE_USER_WON:
                return "inf_zom_vic";
            case EKind.FIGHT_ZOMBIE_USER_LOOSE:
                return "inf_zom_los";
            case EKind.FIGHT_ZOMBIE_DRAW:
                return "inf_draw";

            case EKind.FIGHT_OPPONENT_AVOID_BATTLE:
                return "inf_gotaway";

            case EKind.FIGHT_USER_AVOID_BATTLE:
                return "inf_gotaway";

            case EKind.LEVEL_UP:
                return "inf_lvl_up";

            case EKind.MANSION_UPDATE_BLD:
                return "inf_bui_up";

            case EKind.GAME_WELLCOME:
                return "inf_welcome";

            // Several kinds share icons: bought shrooms and admin gifts reuse the cave victory
            // sprite, and all friendship kinds use inf_friends.
            case EKind.SHROOMS_BOUGHT:
                return "inf_cav_vic";

            case EKind.TEMP_ERN_MONEY:
                return "inf_gold";

            case EKind.BUILDING_EXPIRE:
                return "inf_notreas";

            case EKind.GLOBAL_WON_MONEY2_JACKPOT:
                return "inf_jackpot";

            case EKind.GLOBAL_WON_MONEY1_JACKPOT:
                return "inf_jackpot_gold";

            case EKind.FRIENDSHIP_CONFIRMED:
                return "inf_friends";
            case EKind.FRIENDSHIP_CANCELED:
                return "inf_friends";

            case EKind.FRIENDSHIP_REQUEST:
                return "inf_friends";

            case EKind.ITEM_EXPIRED:
                return "inf_end_boost";

            case EKind.YOU_INVITE:
                return "inf_inv_friends";

            case EKind.YOU_HAVE_BEEN_INVITED:
                return "inf_inv_friends";

            case EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS:
                return "inf_inv_friends";

            case EKind.BONUS_FOR_REFERRAL_REGISTRATION:
                return "inf_inv_friends";

            case EKind.MARKET_ITEM:
                return "inf_alch_dealer";

            case EKind.MARKET_ITEM_RETURNED:
                return "inf_alch_dealer";

            case EKind.DISCOUNT_EXPIRED:
                return "inf_discount_time";
            case EKind.DISCOUNT_USED:
                return "inf_discount_time";
            case EKind.DISCOUNT_USED_EXPIRED:
                return "inf_discount_time";

            case EKind.GIFT_FROM_ADMIN:
                return "inf_cav_vic";

            case EKind.DRAGON_WIN:
                return "inf_dragon_wi";

            case EKind.DRAGON_LOSE:
                return "inf_dragon_lo";

            default:
                return "inf_inf";
        }
    }





    public static string GetTexture(SkillID skill)
    {
        // Prefixes the enum member name with i_, the same name the middle and large sizes produce.
        return "i_" + skill.ToString();
    }

    public static string GetTexture( SkillID skill, ESkillsGroupIconSize size)
    {
       
        switch (size)
        {
            #region small
            case ESkillsGroupIconSize.small:
                // Small icons use the bare member name without the prefix.
                return skill.ToString();
            #endregion
            #region middle
            case ESkillsGroupIconSize.middle:
                return "i_"+skill.ToString();
            #endregion
            #region large
            case ESkillsGroupIconSize.lagre:
                return "i_"+skill.ToString();
            #endregion
            default:
                // Any other size gives an empty string rather than a sprite name.
                return string.Empty;

        }
    }




    public static string GetTexture(EIcons icon)
    {
        switch (icon)
        {
            // Each resource has big, middle and small sprites; only the big ones start with ib_.
            case EIcons.shrooms_big:
                return "ib_shr_find";
            case EIcons.shrooms_midle:
                return "i_shroo";
            case EIcons.shrooms_small:
                return "i_s_shroo";

            case EIcons.gold_big:
                return "ib_gold";
            case EIcons.gold_midle:
                return "i_gold";
            case EIcons.gold_small:
                return "i_s_gold";

            case EIcons.minion:
                return "minion";

            default:
                return string.Empty;
        }
    }

    public static string GetTexture(ESearchOpponentType icon)
    {
        switch (icon)
        {
            // Each opponent search type has its own b_i_ sprite.
            case ESearchOpponentType.weak:
                return "b_i_weak";
            case ESearchOpponentType.equal:
                return "b_i_even";
            case ESearchOpponentType.strong:
                return "b_i_strong";
            case ESearchOpponentType.random:
                return "b_i_rand";
            case ESearchOpponentType.zombie:
                return "b_i_zomb";

            default:
                return string.Empty;
        }
    }
	
    public static string GetTexture(EDrinkType icon)
    {
        switch (icon)
        {
            case EDrinkType.ale:
                return "bar_ale";
            case EDrinkType.cocktail:
                return "bar_cos";
            case EDrinkType.beer:
                return "bar_ale"; // BEER NOT IMPLEMENTED ON TAVERN
            case EDrinkType.shot:
                return "bar_fla"; 
          
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Copies every pixel of the source, then gives each fully transparent pixel whose right-hand
    /// neighbour is not transparent the glow color, drawing a one-pixel edge on the left side of
    /// opaque areas. The source must be readable for GetPixels.
    /// </summary>
    public static Texture2D GetGlowTexture(Texture2D texture, Color glowColor)
    {
        Texture2D glowTexture = new Texture2D(texture.width, texture.height);

        Color[] pixels = texture.GetPixels(0, 0, texture.width, texture.height);
        glowTexture.SetPixels(pixels);

        // x stops one short of the width so x + 1 stays inside. Columns are scanned left to right,
        // so a newly painted pixel is never tested again: in a row with alpha 0,0,1 only the
        // middle pixel is painted.
        for (int x = 0; x < texture.width - 1; ++x)
            for (int y = 0; y < texture.height; ++y)
                if (glowTexture.GetPixel(x, y).a == 0)
                    if (glowTexture.GetPixel(x + 1, y).a != 0)
                        glowTexture.SetPixel(x, y, glowColor);

        // Apply uploads the changed pixels to the GPU; without it the new texture would not show
        // them.
        glowTexture.Apply();
        return glowTexture;
    }
}
