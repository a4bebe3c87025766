/*
 * One sliding tile of a 15-puzzle. A press records the tile's slot position and its possible
 * target, and drags keep the tile on the line between them. On release, the tile snaps to
 * whichever end is nearer. Moving to the target updates the shared grid in
 * GUIPuzzle15Handler.instance and calls AddToHits. Each settle ends in CheckWin.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIPuzzle15ElementHandler : MonoBehaviour {

    public enum Direction {
        invalid,
        up,
        down,
        left,
        right
    }

    public Vector2 pos;
    //position in array
    public Vector2 posInArray; 
    public int Index;

    public UISprite sprite;

    private bool pressed = false;

    public System.Collections.Generic.List<GUIPuzzle15ElementHandler> movedElements = new System.Collections.Generic.List<GUIPuzzle15ElementHandler>();
    Vector3 posFrom = Vector3.zero;
    Vector3 posTo = Vector3.zero;

    void OnPress(bool _pressed) {
	    if (!GUIPuzzle15Handler.instance.canplay) {
            pressed = false;
            return;
        }
        if (_pressed) {
            
            posFrom = GUIPuzzle15Handler.GetPositionByPos(posInArray);
            // When the target equals the tile's own slot, the tile cannot move and the press is
            // ignored.
            posTo = GUIPuzzle15Handler.GetPositionToMove(posInArray);

            if (posFrom == posTo) {
                pressed = false;
                return;
            }

            pressed = true;
        }

        if (!_pressed && pressed) {

            // Nearest end wins; a tie goes back to the starting slot.
            Vector3 goToPos = (transform.localPosition - posFrom).magnitude <= (transform.localPosition - posTo).magnitude ? posFrom : posTo;

            if (goToPos != posFrom) {
                Move(goToPos);
            }
            else  {
                GoToPlace(goToPos);
            }
        }

        pressed = _pressed;
 
    }

    void OnDrag(Vector2 delta) {
        if (!pressed) {
            return;
        }
        // The cursor's world point is divided by the UI root scale to give local coordinates.
        Vector3 v = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition) / World.Instance.m_UIRoot.transform.localScale.x;

        // Clamping to the box between the two ends keeps the tile sliding along one axis only.
        v.x = Mathf.Clamp(v.x, Mathf.Min(posFrom.x, posTo.x), Mathf.Max(posFrom.x, posTo.x));
        v.y = Mathf.Clamp(v.y, Mathf.Min(posFrom.y, posTo.y), Mathf.Max(posFrom.y, posTo.y));
        v.z = transform.localPosition.z;
        transform.localPosition = v;
    }

    public void Move (Vector3 goToPos) {
        int posChangeX = 0;
        int posChangeY = 0;
        if (posFrom.x == goToPos.x) {
            // Array y grows downward, so a lower target adds 1; a target to the left subtracts 1
            // from x.
            posChangeY = posFrom.y > goToPos.y ? 1 : -1;
        }
        if (posFrom.y == goToPos.y) {
            posChangeX = posFrom.x > goToPos.x ? -1 : 1;
        }
        // The old cell is cleared before the new one is written, so the tile stays in only one
        // grid cell.
        GUIPuzzle15Handler.instance.puzzles[(int)posInArray.x, (int)posInArray.y] = null;
        posInArray.x += posChangeX;
        posInArray.y += posChangeY;
        GUIPuzzle15Handler.instance.puzzles[(int)posInArray.x, (int)posInArray.y] = this;
        GUIPuzzle15Handler.AddToHits(posChangeX, posChangeY);
        GoToPlace(goToPos);

    }

    public void GoToPlace(Vector3 goToPos) {
        TweenPosition tween = TweenPosition.Begin(gameObject, 0.1f, goToPos);
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "OnEndPosition";
        // A snap back to the start also checks for a win at once, before the tween ends.
        if (posFrom == goToPos) {
            GUIPuzzle15Handler.CheckWin();
        }
    }

    void OnEndPosition() {
        GUIPuzzle15Handler.CheckWin();
    }
}
