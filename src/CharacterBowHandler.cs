/*
 * Skins the sprites under the animation handler with a character atlas. On Awake, when a world and
 * character exist, the character's atlas is loaded through ResourceHandler and applied in the load
 * callback. Otherwise the atlas assigned in the inspector is applied. Applying renames every
 * sprite that has a backup name, shifts its pivot and position from sprite metadata, then loops
 * the idle animation. With ExecuteInEditMode, clearAtlasData also works in the editor as a
 * one-shot toggle that strips matching atlases.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CharacterBowHandler : MonoBehaviour
{
    public UIAtlas atlas;
    public AnimationHandler animation;
    private string baseAtlasName = string.Empty;
    public bool clearAtlasData;    
    /// <summary>
    /// Holds each sprite's local position from its first metadata pass, so repeated ApplyAtlas
    /// calls offset from the same base instead of stacking offsets.
    /// </summary>
    private Dictionary<UISprite, Vector3> basePositions = new Dictionary<UISprite, Vector3>();
    
    // Use this for initialization
    void Awake()
    {
        if(World.Instance != null && World.GetCharacter() != null)
            SetAtlas(World.GetCharacter().GetAtlasSpriteName());

        else Init();
    }

    void Update()
    {
        if (clearAtlasData)
        {
            UISprite[] characterSprites = animation.transform.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < characterSprites.Length; i++)
            {
                // Contains is case-sensitive and also matches names containing "female".
                if (characterSprites[i].mAtlasName.Contains("male"))
                {
                    characterSprites[i].mAtlasName = string.Empty;
                    characterSprites[i].atlas = null;
                }
            }
            clearAtlasData = false;
        }
    }
    public void Init()
    {
        ApplyAtlas();
    }
	
	internal string GetBaseAtlasName() {
		return baseAtlasName;
	}

    public void SetAtlas(string _atlasName)
    {
        // For example, "atlas_hero" gives "hero"; Replace drops every occurrence, and ApplyAtlas
        // recomputes the value from the loaded atlas name.
        baseAtlasName = _atlasName.Replace("atlas_",string.Empty);
        WrapAssignDelegate awg = new WrapAssignDelegate(OnAtlasIsLoaded, new PlaceholderState());
        ResourceHandler.Load(_atlasName, awg, false);
    }

    public void OnAtlasIsLoaded(UnityEngine.Object assign, WrapAssignDelegate wd)
    {
        // A null or non-GameObject result is ignored, leaving the previous atlas in place.
        if(assign != null && assign is GameObject)
        {
            this.atlas = (assign as GameObject).GetComponent<UIAtlas>();
            ApplyAtlas();
        }
    }

    private void ApplyAtlas()
    {
        if(atlas == null)
            return;

        UISprite [] characterSprites = animation.transform.GetComponentsInChildren<UISprite>();
        Dictionary <string, SpriteMetadata> metadataInfo = SpriteAnimationUtility.ReadByteSpritesMetadataInDict();
        baseAtlasName = atlas.name.Replace("atlas_", string.Empty);
        for (int i = 0; i < characterSprites.Length; i++)
        {
            // Sprites with an empty backup name keep their current atlas and sprite.
            if (characterSprites[i].bkp_spriteName != string.Empty)
            {
                characterSprites[i].atlas = atlas;
                
				// Cостовляем имя спрайта из префикса atlas'a и имени файла без расширения
                string spriteName = baseAtlasName + "_" + characterSprites[i].bkp_spriteName.ToLower();
                characterSprites[i].spriteName = spriteName;
				
				if(characterSprites[i] != null)
                    characterSprites[i].MakePixelPerfect();
				
				// Применяем смещение спрайта из метаданных
                if( metadataInfo.ContainsKey(spriteName))
				{
                    SpriteMetadata metadata = metadataInfo[spriteName];
                    // The pivot y is flipped against the local scale height: a scale y of 100 and
                    // a metadata pivot y of 30 give 70.
                    characterSprites[i].customPivot = new Vector2(metadata.Pivot.x, characterSprites[i].transform.localScale.y - metadata.Pivot.y);
                    if (!basePositions.ContainsKey(characterSprites[i]))
                        basePositions[characterSprites[i]] = characterSprites[i].transform.localPosition;
                    // A base of (10, 20) with a metadata position of (3, -4) places the sprite at
                    // (13, 16) on every call.
                    characterSprites[i].transform.localPosition = basePositions[characterSprites[i]] + new Vector3(metadata.Position.x, metadata.Position.y);
				}
            }
        }
		// Restarts the idle loop after each apply, including when no sprite was changed.
		animation.Play("idle",WrapMode.Loop);
    }
}
