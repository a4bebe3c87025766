/*
 * Models one game item: it builds the item from server data and turns it back into display text.
 * Each of the two factories reads a string-keyed dictionary through the small Read helpers and
 * passes every value to the long constructor. Only after that does it fill in the description and
 * its &-token replacements, because those are set on the finished object. CreateFromData builds
 * merchant stock. CreateFromDataOut takes the category from the data itself and places the item in
 * the bag or on the hero. BuildTooltip and BuildDescription combine the stored bonuses, texts and
 * times into markup through Locale, TextureManager and ColorManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Item
{
    /// <summary>
    /// Both holder fields start as invalid, and the constructor sets them to the same holder.
    /// Through the two setters below they can later hold different values.
    /// </summary>
    private ItemHolders m_holder = ItemHolders.invalid;
    private ItemHolders m_real_holder = ItemHolders.invalid;
    internal ItemHolders PrimaryHolder
    {
        get
        {
            return this.m_real_holder;
        }
        set
        {
            this.m_real_holder = value;
        }
    }

    internal ItemHolders SecondaryHolder
    {
        get
        {
            return this.m_holder;
        }
        set
        {
            this.m_holder = value;
        }
    }
    internal bool IsStub;
    internal int DescriptionId;
    /// <summary>
    /// Maps a token name (without its leading '&amp;') to the text that replaces it. It stays null
    /// unless ReadDescription finds '&amp;' in the localized description.
    /// </summary>
    internal Dictionary<string, string> DescriptionReplacements;

    internal List<int> TitleIds;

    /// <summary>
    /// Flat bonuses keyed by skill. The factories also store the required level here under
    /// SkillID.level, so every bonus loop has to treat that entry specially.
    /// </summary>
    internal Dictionary<SkillID, int> SkillsBonus;
    /// <summary>
    /// Holds only non-zero percentages. Any entry here makes BuildSkillsText show these values
    /// instead of the flat SkillsBonus values.
    /// </summary>
    internal Dictionary<SkillID, int> PercentBonuses;

    internal int ActiveTill;
    internal int ActiveHours;
    internal EPlaceHolder PlaceHolder;
    internal string Uid;
    internal string Key;
    internal bool IsGift = false;
    internal int Level;
    internal int[] Cost;
    /// <summary>
    /// Holds the money1 and money2 prices from before the last Update call. It starts at zero for
    /// each new instance.
    /// </summary>
    internal int[] PreviousCost = new int[] { 0, 0 };
    /// <summary>
    /// Filled once in the constructor from Cost. Update rewrites Cost but leaves these texts as
    /// they were.
    /// </summary>
    internal string[] CostTexts;
    internal int[] SaleCost;
    internal string TextureName;
    internal ECategory Category;
    internal ValidationResult Server;
    internal int ShopPosition;
    internal int ReduceHealth;
    internal int ReducePercentHealth;
    internal string DamageBlockText;
    internal bool FromShop;
    internal string ActCondition = String.Empty;
    internal bool CanAct = false;
    internal bool CanBuy = true;
    internal string Message = String.Empty;
    internal string FromUser = String.Empty;
    internal int CreatedAt;
    internal bool IsBlocked = false;
    internal int UnblockTime;
    internal int BlockEndTime;
    internal int StartBlockTime;

    /// <summary>
    /// Average market price as a money1 and money2 pair. Both stay zero when the data has no
    /// "market_avg_price" block.
    /// </summary>
    internal int[] AverageCost = new int[] { 0, 0 };

    internal int live_time;
    internal bool market_can_be_sold_for_money1 = true;
    internal bool market_can_be_sold_for_money2 = true;
    internal int market_min_sell_price_money1;
    internal int market_min_sell_price_money2;
    internal int discount_percent;
    internal bool IsRare;
    internal int ExpireAt;
    internal int tavern_minigame_chance_to_get_ho = 0;
    internal string tavern_minigame_chance_to_get_puzzle = string.Empty;
    internal string ExtraText = string.Empty;

    internal ItemCategory ItemFilter = ItemCategory.count;
    internal ItemLocation ExtraState;
    internal bool IsFlagged;

    /// <summary>
    /// "&amp;ico" and "&amp;bonus" are replaced in FormatBonus. The icon comes first here, inside
    /// the "[i:...]" icon markup.
    /// </summary>
    private static string SkillLineFormat = "[i:&ico]&bonus";
    /// <summary>
    /// Same tokens, but the number comes before the icon. BuildTooltip uses this form.
    /// </summary>
    private static string TooltipSkillFormat = "&bonus[i:&ico]";
    /// <summary>
    /// Six slots in two rows of three. BuildTooltip fills them in order and blanks any slot that
    /// gets no line.
    /// </summary>
    private static string TooltipLayout = "&param1&param2&param3\n&param4&param5&param6";

    internal Item(ECategory category,
                ItemCategory _m_item_filtr,
                ItemHolders holder,
                EPlaceHolder place_holder,
                string UID,
                string Key,
                string texture_name,
                List<int> desc_id,
                Dictionary<SkillID, int> skills_bonus,
                     int[] cost,
                     int[] cost_sale,
                     int lvl,
                     int shop_position,
                     int reduce_health,
                     int reduce_health_prcnt,
                     string damage_block_percent,
                     ValidationResult srv,
                     bool from_shop,
                     string condition,
                     bool can_act,
                     int attack_percent,
                     int agility_percent,
                     int luck_percent,
                     int defence_percent,
                     int health_percent,
                     int active_hours,
                     int active_till,
                     bool can_buy,
                     string message,
                     string from,
                     int created_at,
                     bool blocked,
                     int unblock_time,
                     int start_block_time,
                     int block_end_time,
                     int[] av_cost,
                     bool _market_can_be_sold_for_money1,
                     bool _market_can_be_sold_for_money2,
                     int _market_min_sell_price_money1,
                     int _market_min_sell_price_money2,
                     int _live_time,
                     bool isRare,
                     int expire_at,
                     int _tavern_minigame_chance_to_get_ho,
                     string _tavern_minigame_chance_to_get_puzzle
        )
    {
        // Parameters arrive in one fixed positional order. Both factories and CreateEmpty depend
        // on it, so reordering them means updating all three call sites.
        tavern_minigame_chance_to_get_ho = _tavern_minigame_chance_to_get_ho;

        // Keeps the puzzle chance only if it parses as a number, truncated toward zero: "12.7"
        // becomes "12". Any other non-empty text leaves the field empty, because the field is
        // assigned only inside the successful branch.
        if (_tavern_minigame_chance_to_get_puzzle != string.Empty)
        {
            float val = 0;
            if (float.TryParse(_tavern_minigame_chance_to_get_puzzle, out val))
                tavern_minigame_chance_to_get_puzzle = ((int)val).ToString();
        }
        ExpireAt = expire_at;
        IsRare = isRare;
        live_time = _live_time;
        market_can_be_sold_for_money1 = _market_can_be_sold_for_money1;
        market_can_be_sold_for_money2 = _market_can_be_sold_for_money2;

        market_min_sell_price_money1 = _market_min_sell_price_money1;
        market_min_sell_price_money2 = _market_min_sell_price_money2;

        AverageCost = av_cost;

        UnblockTime = unblock_time;
        StartBlockTime = start_block_time;
        BlockEndTime = block_end_time;

        IsBlocked = blocked;
        CreatedAt = created_at;

        FromUser = from;

        Message = message;

        CanBuy = can_buy;
        CanAct = can_act;
        ActCondition = condition;
        FromShop = from_shop;
        DamageBlockText = damage_block_percent;

        ReduceHealth = reduce_health;
        ReducePercentHealth = reduce_health_prcnt;
        ShopPosition = shop_position;
        // Gift status comes only from the filter, so any item built with ItemCategory.gift counts
        // as a gift.
        IsGift = _m_item_filtr == ItemCategory.gift;
        ItemFilter = _m_item_filtr;
        // Both holders start identical.
        PrimaryHolder = holder;
        SecondaryHolder = holder;
        Category = category;
        Server = srv;
        PlaceHolder = place_holder;
        ActiveHours = active_hours;
        ActiveTill = active_till;
        SkillsBonus = skills_bonus;

        // Each percent argument is added only when non-zero. For example, attack 5 and luck 0 give
        // a dictionary with just the attack entry.
        PercentBonuses = new Dictionary<SkillID, int>();
        if (agility_percent != 0)
            PercentBonuses.Add(SkillID.agility, agility_percent);
        if (attack_percent != 0)
            PercentBonuses.Add(SkillID.attack, attack_percent);
        if (defence_percent != 0)
            PercentBonuses.Add(SkillID.defence, defence_percent);
        if (health_percent != 0)
            PercentBonuses.Add(SkillID.health, health_percent);
        if (luck_percent != 0)
            PercentBonuses.Add(SkillID.luck, luck_percent);

        // The array reference itself is stored, so Update writes into the same array the caller
        // passed. A null cost throws on the Length read below.
        Cost = cost;
        CostTexts = new string[Cost.Length];


        for (int i = 0; i < Cost.Length; ++i)
        {
            CostTexts[i] = Cost[i].ToString();
        }

        SaleCost = cost_sale;
        Level = lvl;

        TextureName = texture_name;

        this.Uid = UID;
        this.Key = Key;
        TitleIds = desc_id;

    }

    /// <summary>
    /// Both checks here compare the exact key against a fixed set, and the answer does not depend
    /// on PlaceHolder.
    /// </summary>
    internal static bool IsPotion(Item it)
    {
        switch (it.Key)
        {
            case "p_008":
            case "p_009":
                return true;
        }
        return false;
    }

    internal static bool IsDiscount(Item it)
    {
        switch (it.Key)
        {
            case "d_001":
            case "d_002":
            case "d_003":
            case "d_004":
                return true;
        }
        return false;
    }

    internal static bool IsRing(Item it)
    {
        switch (it.Key)
        {
            case "p_005":
            case "p_006":
            case "p_007":
                return true;
        }
        return false;
    }

    /// <summary>
    /// Takes a raw key rather than an Item. The set includes "e_001" alongside the "i_" keys.
    /// </summary>
    internal static bool IsIngredientKey(string key)
    {
        switch (key)
        {
            case "i_001":
            case "i_002":
            case "i_003":
            case "i_004":
            case "i_005":
            case "i_006":
            case "i_007":
            case "i_008":
            case "i_009":
            case "e_001":
                return true;
        }
        return false;
    }

    internal string TitleText
    {
        get
        {
            // Joins the localized titles with single spaces and adds no trailing space. For
            // example, ids [10, 20] give "<text10> <text20>".
            if (this.TitleIds == null)
                return string.Empty;

            string result = string.Empty;

            for (int i = 0; i < this.TitleIds.Count; i++)
            {
                result += Locale.GetText(this.TitleIds[i]);

                if (i != this.TitleIds.Count - 1)
                    result += " ";
            }

            return result;
        }
    }


    internal string DescriptionText
    {
        get
        {
            // A DescriptionId of 0 means "no description" here, and BuildDescription uses the same
            // rule.
            if (this.DescriptionId == 0)
                return string.Empty;

            string result = Locale.GetText(this.DescriptionId);

            if (this.DescriptionReplacements != null)
            {
                // Each replacement is a plain substring replace of "&name". If one name is a
                // prefix of another, its replace can also hit the longer token, and the result
                // then depends on enumeration order.
                var enud = this.DescriptionReplacements.GetEnumerator();
                while (enud.MoveNext())
                {
                    result = result.Replace("&" + enud.Current.Key, enud.Current.Value);
                }
            }

            return result;
        }
    }

    internal static Item CreateEmpty()
    {
        // Produces a placeholder with two-slot zero price arrays, so Update and the price
        // formatting can index [0] and [1] safely. The object initializer sets IsStub after the
        // constructor runs, because the constructor has no parameter for it.
        return new Item(ECategory.invalid, 
            ItemCategory.count, 
            ItemHolders.invalid,
            EPlaceHolder.invalid,
            "0",
            string.Empty,
            string.Empty,
            new List<int>(),
            new Dictionary<SkillID, int>(),
            new int[2],
            new int[2],
            0,
            0,
            0,
            0,
            string.Empty,
            ValidationResult.invalid,
            false,
            string.Empty,
            false,
            0,0,0,0,0,0,0,false,string.Empty,string.Empty,0,false,0,0,0,new int[2],false,false,0,0,0,false,0,0,string.Empty) { IsStub = true }; 
    }

    internal ValidationResult GetItemType()
    {
        return this.Server;
    }

    internal static void Update(Item dest, Item from)
    {
        // Saves the old prices before overwriting them. Both items need Cost arrays with at least
        // two slots. The values are copied into dest's existing array rather than replacing the
        // array.
        dest.PreviousCost[0] = dest.Cost[0];
        dest.PreviousCost[1] = dest.Cost[1];
        dest.Cost[0] = from.Cost[0];
        dest.Cost[1] = from.Cost[1];
        // Only the block timing and flag follow the source, and every other field of dest is left
        // as it was.
        dest.BlockEndTime = from.BlockEndTime;
        dest.UnblockTime = from.UnblockTime;
        dest.StartBlockTime = from.StartBlockTime;
        dest.IsBlocked = from.IsBlocked;
    }

    internal StringListHolder BuildTooltip()
    {
        StringListHolder tooltip = new StringListHolder();
        tooltip.Label = this.TitleText;

        // Amulet, ring and potion slots count as magic. Most magic items get a single localized
        // reward text in the else branch, not a skill list.
        bool isMagic = this.PlaceHolder == EPlaceHolder.amulet
            || this.PlaceHolder == EPlaceHolder.ring
            || this.PlaceHolder == EPlaceHolder.potions;

        // The skill-list branch covers non-magic items plus the exceptions named here: the potion
        // keys p_008 and p_009 and the key "m_002".
        if (!isMagic || IsPotion(this) || this.Key == "m_002" || this.PlaceHolder == EPlaceHolder.discounts)
        {
            List<string> lines = new List<string>();

            // Zero values are skipped. Flat bonuses get a plain space after the number, and
            // percent bonuses get "% ". The level entry in SkillsBonus also appears here, without
            // a "+".
            foreach (KeyValuePair<SkillID, int> bonus in this.SkillsBonus)
            {
                if (bonus.Value != 0)
                    lines.Add(FormatBonus(TooltipSkillFormat, bonus.Key, bonus.Value, " "));
            }

            foreach (KeyValuePair<SkillID, int> bonus in this.PercentBonuses)
            {
                if (bonus.Value != 0)
                    lines.Add(FormatBonus(TooltipSkillFormat, bonus.Key, bonus.Value, "% "));
            }

            // The damage block text is already formatted, for example "15%", so it is used as it
            // is with the damage-block icon.
            if (this.DamageBlockText != string.Empty)
                lines.Add(TooltipSkillFormat.Replace("&ico", "i_damage_block").Replace("&bonus", this.DamageBlockText + " "));

            // Only potion-slot items with a potion key count as potions here, and only those show
            // their description before the active-until line.
            bool isPotion = this.PlaceHolder == EPlaceHolder.potions && IsPotion(this);
            if (this.PlaceHolder == EPlaceHolder.boost || isPotion || this.PlaceHolder == EPlaceHolder.discounts)
            {
                if (isPotion)
                    lines.Add(this.DescriptionText);
                this.AddActiveTillLine(lines);
            }

            // The amulet branch is reached only through the exceptions above, since amulets are
            // magic. It always shows the description, followed by the active-until line when one
            // is set.
            if (this.PlaceHolder == EPlaceHolder.amulet)
            {
                lines.Add(this.DescriptionText);
                this.AddActiveTillLine(lines);
            }

            string text = TooltipLayout;
            // Fills the six slots in order. For example, four lines give "L1L2L3\nL4", and any
            // lines after the sixth are dropped.
            for (int i = 0; i < 6; i++)
            {
                string marker = "&param" + (i + 1).ToString();
                text = text.Replace(marker, i < lines.Count ? lines[i] : string.Empty);
            }
            tooltip.Items.Add(text);
        }
        else
        {
            // Magic items are described only by the localized text whose id RewardIdLookup returns
            // for the key.
            tooltip.Items.Add(Locale.GetText(RewardIdLookup.GetRewardCode(this.Key)));
        }

        return tooltip;
    }

    private void AddActiveTillLine(List<string> lines)
    {
        // ActiveTill of 0 means no end time, so no line is added.
        if (this.ActiveTill == 0)
            return;

        // Converts Unix seconds to a date shown as day.month.year hour:minute. The colour tag
        // opens right before the date, and this line does not close it.
        DateTime till = Utility.GetDateTimeFromUnixTime((uint)this.ActiveTill);
        string date = string.Format("{0:dd.MM.yyyy HH:mm}", till);
        lines.Add(Locale.GetText(1497).Replace("&time", ColorManager.GetColorHTML(EColor.level) + date));
    }

    private static string FormatBonus(string format, SkillID skill, int value, string tail)
    {
        string sign = string.Empty;
        // Positive values get "+" and negative values already carry "-". Level never gets a sign,
        // so a required level of 10 shows as "10".
        if (value > 0 && skill != SkillID.level)
            sign = "+";

        // For attack 5 with tail "% " and the tooltip format, the result is "+5% " followed by the
        // icon markup.
        string line = format.Replace("&ico", TextureManager.GetTexture(skill, ESkillsGroupIconSize.middle));
        return line.Replace("&bonus", sign + value.ToString() + tail);
    }

    /// <summary>
    /// Writes the position as a quoted string and the amount as a bare number. For example, key
    /// "b_013", amount 3 and position 7 give {"key":"b_013","amount":3,"position":"7"}. An amount
    /// of 0 leaves out the amount field.
    /// </summary>
    internal string ToJsonWithAmount(int amount)
    {
        string position = Quote(this.ShopPosition.ToString());

        if (amount == 0)
            return "{\"key\":" + Quote(this.Key) + ",\"position\":" + position + "}";

        return "{\"key\":" + Quote(this.Key) + ",\"amount\":" + amount + ",\"position\":" + position + "}";
    }

    private string Quote(string str)
    {
        return "\"" + str + "\"";
    }

    /// <summary>
    /// Uses a direct unboxing cast, so the stored object must be a boxed int. A long, double or
    /// null value throws instead of falling back.
    /// </summary>
    internal static int ReadInt(Dictionary<string, object> data, string key, int fallback)
    {
        if (data.ContainsKey(key))
            return (int)data[key];
        return fallback;
    }

    private static bool ReadBool(Dictionary<string, object> data, string key, bool fallback)
    {
        if (data.ContainsKey(key))
            return (bool)data[key];
        return fallback;
    }

    private static string ReadString(Dictionary<string, object> data, string key)
    {
        if (data.ContainsKey(key))
            return (string)data[key];
        return string.Empty;
    }

    /// <summary>
    /// Always returns a new two-slot array, with 0 for each key that is missing.
    /// </summary>
    private static int[] ReadMoneyPair(Dictionary<string, object> data, string firstKey, string secondKey)
    {
        int[] pair = new int[2];
        pair[0] = ReadInt(data, firstKey, 0);
        pair[1] = ReadInt(data, secondKey, 0);
        return pair;
    }

    /// <summary>
    /// Accepts either an int, which becomes a plain percent such as "15%", or a string that
    /// IntRange splits into start and end. A range with start 5 and end 10 gives "+5,+10%".
    /// </summary>
    private static string ReadDamageBlock(Dictionary<string, object> data)
    {
        if (!data.ContainsKey("damage_block_percent"))
            return string.Empty;

        object value = data["damage_block_percent"];
        if (value.GetType() == typeof(int))
            return ((int)value).ToString() + "%";

        IntRange range = new IntRange((string)value);
        // The end value gets "+" only when it is positive, while the start always gets a literal
        // "+".
        string sign = range.end > 0 ? "+" : string.Empty;
        return "+" + range.start + "," + sign + range.end + "%";
    }

    private static string ReadPuzzleChance(Dictionary<string, object> data)
    {
        const string key = "tavern_minigame_chance_to_get_puzzle";
        string chance = string.Empty;

        // A numeric value is truncated to an int string and written back into the caller's
        // dictionary, so later readers of that dictionary see the normalized form. Non-numeric
        // text is returned as it is.
        if (data.ContainsKey(key))
        {
            chance = (string)data[key];
            float parsed = 0f;
            if (float.TryParse(chance, out parsed))
            {
                chance = ((int)parsed).ToString();
                data[key] = chance;
            }
        }

        return chance;
    }

    private static void ReadDescription(Item item, Dictionary<string, object> data)
    {
        // Must run after construction because it writes into an existing item. With no
        // "description" key, DescriptionId stays 0.
        if (!data.ContainsKey("description"))
            return;

        item.DescriptionId = (int)data["description"];
        string text = Locale.GetText(item.DescriptionId);
        // Replacements are gathered only when the localized text contains '&'. Then every data key
        // whose "&name" token appears in the text is mapped to its trimmed value.
        if (!text.Contains("&"))
            return;

        item.DescriptionReplacements = new Dictionary<string, string>();
        foreach (KeyValuePair<string, object> pair in data)
        {
            // Names are trimmed before they are added. Two data keys that trim to the same name
            // make Add throw.
            string name = pair.Key.Trim();
            if (text.Contains("&" + name))
                item.DescriptionReplacements.Add(name, pair.Value.ToString().Trim());
        }
    }

    internal static Item CreateFromData(Dictionary<string, object> tmp, ItemCategory ItemFiltr, ECategory category)
    {
        // A null dictionary gives null rather than an exception, so callers must check the result.
        if (tmp == null)
            return null;

        ValidationResult type = ValidationResult.invalid;
        // A missing, null or empty "type" leaves the result invalid. Any other text must match an
        // enum name, or Enum.Parse throws.
        if (tmp.ContainsKey("type") && tmp["type"] != null && (string)tmp["type"] != string.Empty)
            type = (ValidationResult)Enum.Parse(typeof(ValidationResult), (string)tmp["type"]);

        Dictionary<SkillID, int> skills = new Dictionary<SkillID, int>();
        // Defaults to level 1 when the data has no required level. The level is stored only when
        // the key is present.
        int level = 1;
        if (tmp.ContainsKey("required_level"))
        {
            level = (int)tmp["required_level"];
            skills[SkillID.level] = level;
        }

        // Checks ids 1 to 5 by their enum names as dictionary keys. Id 6 is skipped here, while
        // CreateFromDataOut includes it.
        for (int id = 1; id < 7; id++)
        {
            if (id == 6)
                continue;

            string skillName = ((SkillID)id).ToString();
            if (tmp.ContainsKey(skillName))
                skills.Add((SkillID)id, (int)tmp[skillName]);
        }

        int[] cost = ReadMoneyPair(tmp, "price_money1", "price_money2");
        string damageBlock = ReadDamageBlock(tmp);
        int[] saleCost = ReadMoneyPair(tmp, "sell_cost_money1", "sell_cost_money2");

        // Only reports a missing key. If the report returns, the lookup on the next line throws
        // KeyNotFoundException.
        if (!tmp.ContainsKey("key"))
            ErrorReporter.SentFormattedMSG("item key not found >>>>>>>>>>>>>>>>>>>>>>>>>>>>.", string.Empty);

        string key = (string)tmp["key"];
        string texture = World.ResolveImageKey(key, false);

        int expireAt = ReadInt(tmp, "expire_at", 0);
        string actCondition = ReadString(tmp, "act_condition");
        bool canAct = ReadBool(tmp, "can_act", false);

        EPlaceHolder placeHolder = EPlaceHolder.invalid;
        // Stored as an int and cast to the enum. The boost filters below override it with the
        // boost slot.
        if (tmp.ContainsKey("placeholder"))
            placeHolder = (EPlaceHolder)(int)tmp["placeholder"];

        bool isBoost = ItemFiltr == ItemCategory.boost || ItemFiltr == ItemCategory.special_boost;
        if (isBoost)
            placeHolder = EPlaceHolder.boost;

        bool canBuy = ReadBool(tmp, "can_buy", true);

        int attack = 0;
        int agility = 0;
        int luck = 0;
        int defence = 0;
        int health = 0;
        // Percent bonuses are read only for boost filters, so every other item gets all zeros and
        // an empty PercentBonuses.
        if (isBoost)
        {
            attack = ReadInt(tmp, "attack_percent", 0);
            agility = ReadInt(tmp, "agility_percent", 0);
            luck = ReadInt(tmp, "luck_percent", 0);
            defence = ReadInt(tmp, "defence_percent", 0);
            health = ReadInt(tmp, "health_percent", 0);
        }
        int activeHours = ReadInt(tmp, "active_hours", 0);

        List<int> titles = new List<int>();
        if (tmp.ContainsKey("title") && tmp["title"] != null)
        {
            // The string form must have at least three ';'-separated parts. Parts after the third
            // are ignored, and fewer than three parts throw. The int form is a single title id.
            if (tmp["title"] is string)
            {
                string[] parts = ((string)tmp["title"]).Split(new char[] { ';' });
                titles.Add(int.Parse(parts[0]));
                titles.Add(int.Parse(parts[1]));
                titles.Add(int.Parse(parts[2]));
            }
            else
            {
                titles.Add((int)tmp["title"]);
            }
        }

        int shopPosition = ReadInt(tmp, "shop_position", 0);
        int activeTill = ReadInt(tmp, "active_till", 0);

        int reduceHealth = 0;
        int reducePercentHealth = 0;
        // Health reduction is read only for the magic filter, and every other item keeps 0.
        if (ItemFiltr == ItemCategory.magic)
        {
            reduceHealth = ReadInt(tmp, "reduce_health", 0);
            reducePercentHealth = ReadInt(tmp, "reduce_percent_health", 0);
        }

        string message = ReadString(tmp, "message");
        string fromUser = ReadString(tmp, "from_user");
        int createdAt = ReadInt(tmp, "created_at", 0);
        bool blocked = ReadBool(tmp, "blocked", false);
        int unblockTime = ReadInt(tmp, "unblock_time", 0);
        int blockEndTime = ReadInt(tmp, "block_end_time", 0);
        int startBlockTime = ReadInt(tmp, "start_block_time", 0);

        int[] averageCost = new int[2];
        if (tmp.ContainsKey("market_avg_price"))
        {
            Dictionary<string, object> average = (Dictionary<string, object>)tmp["market_avg_price"];
            if (average.ContainsKey("money1"))
                averageCost[0] = (int)average["money1"];
            if (average.ContainsKey("money2"))
                averageCost[1] = (int)average["money2"];
        }

        // This factory reads the money1 and money2 sell flags from the negated
        // "market_cant_be_sold_for_money…" keys, and defaults each to true when the key is absent.
        bool canSellForMoney1 = !ReadBool(tmp, "market_cant_be_sold_for_money1", false);
        bool canSellForMoney2 = !ReadBool(tmp, "market_cant_be_sold_for_money2", false);
        // Without data, the minimum sell prices default to 25 in money1 and 1 in money2.
        int minSellPrice1 = ReadInt(tmp, "market_min_sell_price_money1", 25);
        int minSellPrice2 = ReadInt(tmp, "market_min_sell_price_money2", 1);

        // The numeric "id" becomes the string Uid, and a missing id gives "0".
        int id2 = ReadInt(tmp, "id", 0);
        int liveTime = ReadInt(tmp, "live_time", 0);
        bool isRare = ReadBool(tmp, "is_rare", false);
        int chanceToGetHo = ReadInt(tmp, "tavern_minigame_chance_to_get_ho", 0);
        string chanceToGetPuzzle = ReadPuzzleChance(tmp);

        // Built with the merchant holder and from_shop set to true.
        Item item = new Item(category, ItemFiltr, ItemHolders.merchant, placeHolder, id2.ToString(), key, texture, titles, skills,
            cost, saleCost, level, shopPosition, reduceHealth, reducePercentHealth, damageBlock, type, true, actCondition, canAct,
            attack, agility, luck, defence, health, activeHours, activeTill, canBuy, message, fromUser, createdAt, blocked,
            unblockTime, startBlockTime, blockEndTime, averageCost, canSellForMoney1, canSellForMoney2, minSellPrice1, minSellPrice2,
            liveTime, isRare, expireAt, chanceToGetHo, chanceToGetPuzzle);

        ReadDescription(item, tmp);
        return item;
    }

    internal static Item CreateFromDataOut(Dictionary<string, object> tmp, out ItemCategory ItemFiltr, ECategory category)
    {
        // Only the "category" string decides the filter here. Potion, amulet and ring collapse
        // into magic, and every other name must match ItemCategory exactly.
        ItemFiltr = ItemCategory.count;
        if (tmp.ContainsKey("category"))
        {
            string categoryName = (string)tmp["category"];
            if (categoryName == "potion" || categoryName == "amulet" || categoryName == "ring")
                ItemFiltr = ItemCategory.magic;
            else
                ItemFiltr = (ItemCategory)Enum.Parse(typeof(ItemCategory), categoryName);

            // The same name must also match ECategory. It replaces the category argument, which is
            // used only when "category" is absent.
            category = (ECategory)Enum.Parse(typeof(ECategory), categoryName);
        }
        else
        {
            // Items without a category are treated as gifts.
            ItemFiltr = ItemCategory.gift;
        }

        ValidationResult type = ValidationResult.invalid;
        // No null or empty check here, unlike CreateFromData, so a present "type" must be a valid
        // enum name.
        if (tmp.ContainsKey("type"))
            type = (ValidationResult)Enum.Parse(typeof(ValidationResult), (string)tmp["type"]);

        Dictionary<SkillID, int> skills = new Dictionary<SkillID, int>();
        // Level defaults to 0 here, not 1 as in the merchant factory.
        int level = 0;
        if (tmp.ContainsKey("required_level"))
        {
            level = (int)tmp["required_level"];
            skills[SkillID.level] = level;
        }

        int createdAt = ReadInt(tmp, "created_at", 0);

        // Includes id 6, which CreateFromData skips.
        for (int id = 1; id < 7; id++)
        {
            string skillName = ((SkillID)id).ToString();
            if (tmp.ContainsKey(skillName))
                skills.Add((SkillID)id, (int)tmp[skillName]);
        }

        string message = ReadString(tmp, "message");
        int[] cost = ReadMoneyPair(tmp, "price_money1", "price_money2");
        string damageBlock = ReadDamageBlock(tmp);
        int[] saleCost = ReadMoneyPair(tmp, "sell_cost_money1", "sell_cost_money2");

        string key = (string)tmp["key"];
        string texture = World.ResolveImageKey(key, false);
        bool inUse = ReadBool(tmp, "in_use", false);

        EPlaceHolder placeHolder = EPlaceHolder.invalid;
        if (tmp.ContainsKey("placeholder"))
            placeHolder = (EPlaceHolder)(int)tmp["placeholder"];

        bool isBoost = ItemFiltr == ItemCategory.boost || ItemFiltr == ItemCategory.special_boost;
        // The filter overrides the stored placeholder for boosts, ingredients, essences and
        // discounts. The later checks win if more than one matches.
        if (isBoost)
            placeHolder = EPlaceHolder.boost;
        if (ItemFiltr == ItemCategory.ingredient)
            placeHolder = EPlaceHolder.ingredient;
        if (ItemFiltr == ItemCategory.essence)
            placeHolder = EPlaceHolder.essence;
        if (ItemFiltr == ItemCategory.discounts)
            placeHolder = EPlaceHolder.discounts;

        List<int> titles = new List<int>();
        if (tmp.ContainsKey("title") && tmp["title"] != null)
        {
            if (tmp["title"] is string)
            {
                string[] parts = ((string)tmp["title"]).Split(new char[] { ';' });
                // Takes every non-empty part, so "10;;20" gives [10, 20]. A part that is not a
                // number makes int.Parse throw.
                for (int i = 0; i < parts.Length; i++)
                {
                    if (parts[i] != string.Empty)
                        titles.Add(int.Parse(parts[i]));
                }
            }
            else
            {
                titles.Add((int)tmp["title"]);
            }
        }

        int shopPosition = ReadInt(tmp, "shop_position", 0);
        int itemId = ReadInt(tmp, "id", 0);
        string actCondition = ReadString(tmp, "act_condition");
        bool canAct = ReadBool(tmp, "can_act", false);

        int reduceHealth = 0;
        int reducePercentHealth = 0;
        if (ItemFiltr == ItemCategory.magic)
        {
            reduceHealth = ReadInt(tmp, "reduce_health", 0);
            reducePercentHealth = ReadInt(tmp, "reduce_percent_health", 0);
        }

        int attack = 0;
        int agility = 0;
        int luck = 0;
        int defence = 0;
        int health = 0;
        if (isBoost)
        {
            attack = ReadInt(tmp, "attack_percent", 0);
            agility = ReadInt(tmp, "agility_percent", 0);
            luck = ReadInt(tmp, "luck_percent", 0);
            defence = ReadInt(tmp, "defence_percent", 0);
            health = ReadInt(tmp, "health_percent", 0);
        }
        int activeHours = ReadInt(tmp, "active_hours", 0);
        int activeTill = ReadInt(tmp, "active_till", 0);

        // Items marked in use go to the hero and others to the bag, but ingredients and essences
        // always stay in the bag.
        ItemHolders holder = inUse ? ItemHolders.hero : ItemHolders.bag;
        if (ItemFiltr == ItemCategory.ingredient || ItemFiltr == ItemCategory.essence)
            holder = ItemHolders.bag;

        bool blocked = ReadBool(tmp, "blocked", false);
        string fromUser = ReadString(tmp, "from_user");
        int unblockTime = ReadInt(tmp, "unblock_time", 0);
        int blockEndTime = ReadInt(tmp, "block_end_time", 0);
        int startBlockTime = ReadInt(tmp, "start_block_time", 0);

        int[] averageCost = new int[2];
        if (tmp.ContainsKey("market_avg_price"))
        {
            Dictionary<string, object> average = (Dictionary<string, object>)tmp["market_avg_price"];
            if (average.ContainsKey("money1"))
                averageCost[0] = (int)average["money1"];
            if (average.ContainsKey("money2"))
                averageCost[1] = (int)average["money2"];
        }

        // The money1 flag comes only from the positive key.
        bool canSellForMoney1 = ReadBool(tmp, "market_can_be_sold_for_money1", true);
        bool canSellForMoney2 = ReadBool(tmp, "market_can_be_sold_for_money2", true);
        int minSellPrice1 = ReadInt(tmp, "market_min_sell_price_money1", 25);
        int minSellPrice2 = ReadInt(tmp, "market_min_sell_price_money2", 1);
        // The fallback is the current value negated, so an absent "cant" key leaves the money2
        // flag unchanged. A present one overrides it: for example, can=true with cant=true gives
        // false.
        canSellForMoney2 = !ReadBool(tmp, "market_cant_be_sold_for_money2", !canSellForMoney2);

        int liveTime = ReadInt(tmp, "live_time", 0);
        bool isRare = ReadBool(tmp, "is_rare", false);
        int expireAt = ReadInt(tmp, "expire_at", 0);
        int chanceToGetHo = ReadInt(tmp, "tavern_minigame_chance_to_get_ho", 0);
        string chanceToGetPuzzle = ReadPuzzleChance(tmp);

        // Owned items get can_buy set to true and from_shop set to false.
        Item item = new Item(category, ItemFiltr, holder, placeHolder, itemId.ToString(), key, texture, titles, skills,
            cost, saleCost, level, shopPosition, reduceHealth, reducePercentHealth, damageBlock, type, false, actCondition, canAct,
            attack, agility, luck, defence, health, activeHours, activeTill, true, message, fromUser, createdAt, blocked,
            unblockTime, startBlockTime, blockEndTime, averageCost, canSellForMoney1, canSellForMoney2, minSellPrice1, minSellPrice2,
            liveTime, isRare, expireAt, chanceToGetHo, chanceToGetPuzzle);

        ReadDescription(item, tmp);

        // Set after construction because the constructor takes no discount argument.
        if (tmp.ContainsKey("discount_percent"))
            item.discount_percent = (int)tmp["discount_percent"];

        return item;
    }

    internal string GetWorldName()
    {
        return World.ResolveImageName(this.Key, false);
    }

    /// <summary>
    /// Unlike TitleText, it skips parts that do not parse and leaves a trailing space. For example,
    /// "12;abc;7" gives "&lt;text12&gt; &lt;text7&gt; ".
    /// </summary>
    internal static string TitleToText(string title)
    {
        string result = string.Empty;
        string[] parts = title.Split(new char[] { ';' });

        for (int i = 0; i < parts.Length; i++)
        {
            int id = 0;
            if (int.TryParse(parts[i], out id))
                result = result + Locale.GetText(id) + " ";
        }

        return result;
    }

    internal ItemTooltip BuildDescription(bool merch, bool from_info, bool from_alchemy, EColor title_color)
    {
        ItemTooltip tooltip = new ItemTooltip();
        string name = ColorManager.GetColorHTML(title_color) + this.TitleText + "[-]";

        // Boost and discount items get a duration line under the name, except when the caller
        // comes from alchemy.
        if ((this.PlaceHolder == EPlaceHolder.boost || this.PlaceHolder == EPlaceHolder.discounts) && !from_alchemy)
        {
            string duration = Locale.GetText(1496).Replace("&time", ColorManager.GetColorHTML(EColor.level) + this.ActiveHours.ToString() + "[-]");
            // Key "b_015" gets no extra line break, so its duration and expiry text sit closer to
            // the name.
            string separator = this.Key == "b_015" ? string.Empty : "\n";

            // An expiry date is added only when ExpireAt is non-zero, shown as day/month/year and
            // closed with "[-]".
            if (this.ExpireAt != 0)
            {
                DateTime expireDate = Utility.GetDateTimeFromUnixTime((uint)this.ExpireAt);
                string expireText = Locale.GetText(1935).Replace("&date", ColorManager.GetColorHTML(EColor.level) + expireDate.ToString("dd/MM/yyyy") + "[-]");
                duration = duration + separator + expireText;
            }

            // With the default separator there is a blank line between the name and the duration,
            // for example "name\n\nduration".
            name = name + "\n" + separator + duration;
        }

        tooltip.description = string.Empty;
        tooltip.name = name;
        // The merchant view shows the buy price, and other views show the sale price.
        tooltip.cost = Locale.GetText(610) + PriceFormatter.FormatCost(merch ? this.Cost : this.SaleCost);

        // Items without a description id show their bonus list. Items with one show the
        // description text, except keys "b_016" and "b_017", whose text goes into the skills slot.
        if (this.DescriptionId == 0)
        {
            tooltip.skills = this.BuildSkillsText();
        }
        else
        {
            string text = this.DescriptionText;
            if (this.Key == "b_016" || this.Key == "b_017")
                tooltip.skills = text;
            else
                tooltip.description = text;
        }

        // Appended after the branch, so keys b_013 to b_015 get their note whichever text was
        // chosen.
        tooltip.skills += this.GetBoostNote(this.Key);
        return tooltip;
    }

    private string GetBoostNote(string key)
    {
        switch (key)
        {
            case "b_015":
                return "\n" + Locale.GetText(1974);
            case "b_014":
                return "\n" + Locale.GetText(1973);
            case "b_013":
                return "\n" + Locale.GetText(1972);
        }
        return string.Empty;
    }

    internal ItemTooltip BuildDescriptionDefault(bool merch, bool from_info, bool from_alchemy)
    {
        return this.BuildDescription(merch, from_info, from_alchemy, EColor.level);
    }

    private string BuildSkillsText()
    {
        string result = string.Empty;

        // Non-potion keys in the potion slot show the health they restore. The percent form takes
        // priority when non-zero: for example, ReduceHealth 50 with percent 0 gives "+50", while
        // percent 20 gives "20%".
        if (this.PlaceHolder == EPlaceHolder.potions && !IsPotion(this))
        {
            if (this.ReduceHealth != 0 || this.ReducePercentHealth != 0)
            {
                if (this.ReducePercentHealth == 0)
                    result += "[i:i_health] +" + this.ReduceHealth.ToString();
                else
                    result += "[i:i_health] " + this.ReducePercentHealth.ToString() + "%";
            }
        }
        else
        {
            Dictionary<SkillID, int> bonuses = this.SkillsBonus;
            string suffix = string.Empty;

            // Any percent bonus replaces the flat list entirely. If a level entry exists, it is
            // copied in first, so the required level still shows.
            if (this.PercentBonuses.Count > 0)
            {
                suffix = "%";
                bonuses = this.PercentBonuses;

                if (this.SkillsBonus.ContainsKey(SkillID.level))
                {
                    Dictionary<SkillID, int> withLevel = new Dictionary<SkillID, int>();
                    withLevel.Add(SkillID.level, this.SkillsBonus[SkillID.level]);
                    foreach (KeyValuePair<SkillID, int> bonus in this.PercentBonuses)
                        withLevel.Add(bonus.Key, bonus.Value);
                    bonuses = withLevel;
                }
            }

            // For example, SkillsBonus {level 10, attack 3} with PercentBonuses {attack 5} shows
            // the level as "10" and attack as "+5%", and the flat attack 3 is not shown. Zero
            // values are skipped.
            foreach (KeyValuePair<SkillID, int> bonus in bonuses)
            {
                if (bonus.Value == 0)
                    continue;

                string tail = (bonus.Key == SkillID.level ? string.Empty : suffix) + " ";
                result += FormatBonus(SkillLineFormat, bonus.Key, bonus.Value, tail);
            }
        }

        // The damage block is appended for every item, potions included.
        if (this.DamageBlockText != string.Empty)
            result += SkillLineFormat.Replace("&ico", "i_damage_block").Replace("&bonus", this.DamageBlockText + " ");

        return result;
    }

    internal static EPlaceHolder GetPlaceHolderFromKey(string key)
    {
        // Uses Contains, not a prefix test, so the marker can appear anywhere in the key. The
        // checks run in this order and the first match wins.
        if (key.Contains("xa_"))
            return EPlaceHolder.armor;
        if (key.Contains("xh_"))
            return EPlaceHolder.helmet;
        if (key.Contains("xs_"))
            return EPlaceHolder.shield;
        if (key.Contains("xw_"))
            return EPlaceHolder.weapon;
        return EPlaceHolder.invalid;
    }

    /// <summary>
    /// Four texts that BuildDescription fills. Each starts empty, so callers can concatenate them
    /// without null checks.
    /// </summary>
    internal class ItemTooltip
    {
        public string name = string.Empty;
        public string skills = string.Empty;
        public string description = string.Empty;
        public string cost = string.Empty;
    }

}
