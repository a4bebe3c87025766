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
    /// Reads false and ignores writes while no animation exists.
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
    /// The clip textures are reset before the animation is deleted; both references are cleared
    /// even when there is no animation.
    /// </summary>
    internal void Delete()
    {
        if (animation != null)
        {
            if (animation.SpriteClip != null)
            {
                animation.SpriteClip.ResetTextures();
            }
            animation.Delete();
        }
        animation = null;
        clip = null;
    }
}
