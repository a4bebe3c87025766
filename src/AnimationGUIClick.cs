/*
 * Turns press-down and press-up messages that carry an instance ID into click events, and only for
 * this object's own ID. On press down it records the pointer position, tints the sprite yellow if
 * _HiLight is set, and raises clickEventDown. On release it restores the tint and raises
 * clickEventUp only if the pointer moved no more than 30 units.
 */
using UnityEngine;

public class AnimationGUIClick : MonoBehaviour
{
    public System.EventHandler clickEventDown;
    public System.EventHandler clickEventUp;
    public SpriteRenderer _spriteRenderer;
   
    private Vector2 _mouseDownPosition;
    private bool IsDown;
    public bool _HiLight;
	
    void OnAnimationPressDown(int InstansId)
    {
        if (clickEventDown == null && clickEventUp==null)
            return;
        if (gameObject.GetInstanceID() != InstansId)
            return;
        if (_spriteRenderer != null && _HiLight)
        {
            _spriteRenderer.color = Color.yellow;
        }
        // Offset from the screen centre divided by 400 and 240; e.g. on a 1920×1080 screen, a
        // pointer at (1360, 540) gives (1.0, 0).
        Vector2 temp = new Vector2(Input.mousePosition.x - Screen.width * 0.5f, Input.mousePosition.y - Screen.height * 0.5f);
        temp.x = temp.x / 400.0f;
        temp.y = temp.y / 240.0f;

        _mouseDownPosition = temp;
        IsDown = true;
        if (clickEventDown!=null)
            clickEventDown(null,null);
    }

    void OnAnimationPressUp(int InstansId)
    {
        if (clickEventDown == null && clickEventUp == null)
            return;
        // The tint and IsDown are reset before the ID check, so a release meant for another object
        // also clears them.
        if (_spriteRenderer != null)
        {
            _spriteRenderer.color = Color.white;
        }
        if (!IsDown)
            return;
        IsDown = false;
        if (gameObject.GetInstanceID() != InstansId)
            return;
        Vector2 temp = new Vector2(Input.mousePosition.x - Screen.width * 0.5f, Input.mousePosition.y - Screen.height * 0.5f);
        temp.x = temp.x / 400.0f;
        temp.y = temp.y / 240.0f;
        if ((temp - _mouseDownPosition).magnitude > 30f)
        {
            return;
        }
        if (clickEventUp != null)
            clickEventUp(null, null);
    }    
    
}
