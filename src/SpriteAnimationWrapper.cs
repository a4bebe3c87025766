/*
 * Drives one hero figure under a parent transform: Refresh creates the AnimationsGUI on first use
 * and loads the clip, OnClipLoaded hands the clip over once the atlas is present, and
 * OnFigureReady shows the figure and plays or holds it by the busy flag. Delete releases
 * everything, and a later Refresh starts over.
 */
using UnityEngine;

class SpriteAnimationWrapper
{
    private GUIJalrizo.AnimationsGUI animation;
    private SpriteAnimationClip clip;
    private CharacterInfo character;
    private Rect rect;
    private Transform parent;

    internal SpriteAnimationWrapper(CharacterInfo _Char, Rect rc, Transform _parent)
    {
        character = _Char;
        rect = rc;
        parent = _parent;
    }

    /// <summary>
    /// Reads false and drops writes while no animation exists, either before Refresh or after
    /// Delete.
    /// </summary>
    internal bool IsVisible
    {
        get
        {
            if (animation != null)
            {
                return animation.Visible;
            }
            return false;
        }
        set
        {
            if (animation != null)
            {
                animation.Visible = value;
            }
        }
    }

    /// <summary>
    /// Read again in OnFigureReady, so a pose set while the clip is loading still applies.
    /// </summary>
    private bool busy;

    /// <summary>
    /// Builds the hero's figure again from his look and equipment: a fresh hero clip with his
    /// atlas and bone textures, shown once the atlas is in.
    /// </summary>
    internal void Refresh()
    {
        // Made once, so rect is applied only on creation; later Refresh calls reload just the
        // clip.
        if (animation == null)
        {
            animation = new GUIJalrizo.AnimationsGUI(parent);
            animation.Rect = rect;
        }
        clip = SpriteAnimationUtility.LoadClipFromFile("hero_blank", false);
        clip.SetAtlas(character.GetAtlasSpriteName());
        clip.SetTextures(character.GetBoneSprites());
        // Without an atlas yet, setup waits for the clip's Loaded callback; with one, it runs at
        // once.
        if (clip.atlas == null)
        {
            clip.Loaded = new System.EventHandler(OnClipLoaded);
        }
        else
        {
            OnClipLoaded(null, null);
        }
    }

    private void OnClipLoaded(object sender, System.EventArgs e)
    {
        animation.SpriteClip = clip;
        animation.Init(parent, new System.EventHandler(OnFigureReady));
    }

    private void OnFigureReady(object sender, System.EventArgs e)
    {
        animation.Visible = true;
        if (busy)
        {
            animation.Stop();
        }
        else
        {
            animation.Start(0);
        }
    }

    /// <summary>
    /// While the hero is away on an activity his figure stands still.
    /// </summary>
    internal void ShowBusyPose()
    {
        busy = true;
        if (animation != null)
        {
            animation.Stop();
        }
    }

    internal void ShowIdlePose()
    {
        busy = false;
        if (animation != null)
        {
            animation.Start(0);
        }
    }

    internal void Delete()
    {
        if (animation != null)
        {
            if (animation.SpriteClip != null)
            {
                // Clears the textures that Refresh set on the clip before the animation is
                // deleted.
                animation.SpriteClip.ResetTextures();
            }
            animation.Delete();
        }
        animation = null;
        clip = null;
    }
}
