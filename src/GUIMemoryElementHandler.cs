/*
 * One memory-game card that flips with a 0.2 s rotation about y. The face is at 0° and the back at
 * -180°. Clicking a face-down, unmatched card turns it face up and reports it to the board.
 */
using UnityEngine;


[ExecuteInEditMode]
public class GUIMemoryElementHandler : MonoBehaviour {

    public int id;

    public UITexture icon;

    public UISlicedSprite elementBackBg;

    public GUIMemoryHandler memoryHandler;

    private bool isFace = true;
    private bool finded;

    public void SetFinded() {
        finded = true;
    }

    private void OnClick() {
        if (finded || isFace) {
            return;
        }
        Show();
        GUIMemoryHandler.instance.SelectElement(this);
    }

    public void Hide() {
        TweenRotation tween = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, -180, 0)));
        tween.from = new Vector3(0, 0, 0);
        // isFace changes at once, not when the tween ends, so clicks during a flip already see the
        // new side.
        isFace = false;
    }

    public void Show() {
        TweenRotation tween = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, 0)));
        tween.from = new Vector3(0, -180, 0);
        isFace = true;
    }
}
