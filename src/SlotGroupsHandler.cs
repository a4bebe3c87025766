/*
 * Slides a row of group transforms sideways so that one group at a time sits at
 * centerGroupPosition. MoveLeft or MoveRight picks the next index, wrapping within MaxCountGroups,
 * and puts that group one deltaXPosition away from the centre. StartExp then starts a 0.4 second
 * TweenValue that moves both groups on each step through SetNewPosition and finishes in
 * OnFinishProcess. The optional lock collider stops being a trigger for the length of the slide,
 * and the optional slider follows currentItem.
 */
using System.Linq;
using UnityEngine;

public class SlotGroupsHandler : MonoBehaviour
{
    /// <summary>
    /// The setter turns zero into 1, so the "MaxCountGroups - 1" wrap in MoveLeft and MoveRight is
    /// never below 0 for that input.
    /// </summary>
    public int MaxCountGroups
    {
        get
        {
            return this.maxCountGroups;
        }
        set
        {
            this.maxCountGroups = value;
            if (this.maxCountGroups == 0)
            {
                this.maxCountGroups = 1;
            }
        }
    }

    private void OnEnable()
    {
        this.CheckSlider();
    }

    public void SetSliderValues()
    {
        // A single group hides the slider. Otherwise Background1 to Background3 stay visible and
        // those past the limit are dimmed. For example, MaxCountGroups 2 gives Background3 alpha
        // 0.25 and the other two alpha 1.
        if (this.MaxCountGroups == 1)
        {
            this.slider.gameObject.SetActiveRecursively(false);
        }
        else
        {
            this.slider.gameObject.SetActiveRecursively(true);
            for (int i = 1; i <= 3; i++)
            {
                Transform transform = this.slider.transform.FindChild("Background" + i);
                if (transform != null)
                {
                    transform.GetComponent<UISlicedSprite>().alpha = ((i > this.MaxCountGroups) ? 0.25f : 1f);
                }
            }
        }
    }

    private void CheckSlider()
    {
        if (this.slider != null)
        {
            // The step count comes from the length of groups, not from MaxCountGroups.
            this.slider.NumberOfSteps = this.groups.Length;
            this.slider.currentStep = this.currentItem;
        }
    }

    internal void MoveLeft()
    {
        this.currMoveDirection = SlotGroupsHandler.SlideDirection.left;
        // Wraps forward. With MaxCountGroups 3, currentItem 2 gives nextItem 0.
        if (this.currentItem < this.MaxCountGroups - 1)
        {
            this.nextItem = this.currentItem + 1;
        }
        else
        {
            this.nextItem = 0;
        }
        this.currStaticPosition = this.centerGroupPosition;
        this.currMovingStartPostition = this.centerGroupPosition;
        // The incoming group starts one deltaXPosition to the right of centre and travels left
        // into place.
        this.currMovingStartPostition.x = this.currMovingStartPostition.x + this.deltaXPosition;
        this.StartExp();
    }

    internal void MoveRight()
    {
        this.currMoveDirection = SlotGroupsHandler.SlideDirection.right;
        if (this.currentItem > 0)
        {
            this.nextItem = this.currentItem - 1;
        }
        else
        {
            // Wraps backward. With MaxCountGroups 3, currentItem 0 gives nextItem 2.
            this.nextItem = this.MaxCountGroups - 1;
        }
        this.currStaticPosition = this.centerGroupPosition;
        this.currMovingStartPostition = this.centerGroupPosition;
        this.currMovingStartPostition.x = this.currMovingStartPostition.x - this.deltaXPosition;
        this.StartExp();
    }

    private void StartExp()
    {
        if (this.lockCollider != null)
        {
            // The collider is a solid, non-trigger collider while the groups slide, and
            // OnFinishProcess switches trigger back on.
            this.lockCollider.isTrigger = false;
        }
        this.groups[this.nextItem].gameObject.SetActiveRecursively(true);
        this.groups[this.nextItem].localPosition = this.currMovingStartPostition;
        // The tween calls back by method name: "SetNewPosition" on each step, with the value
        // starting from 0 and tweened toward deltaXPosition, and "OnFinishProcess" once it ends.
        TweenValue tweenValue = TweenValue.Begin(base.gameObject, 0.4f, this.deltaXPosition);
        tweenValue.from = 0f;
        tweenValue.eventReceiver = base.gameObject;
        tweenValue.target = base.transform;
        tweenValue.callWhenFinished = "OnFinishProcess";
        tweenValue.customFunction = "SetNewPosition";
    }

    private void SetNewPosition(float value)
    {
        // Both groups move by the same offset. With deltaXPosition 100 and value 40 on a left
        // slide, the current group is at centre.x - 40 and the next one at centre.x + 60.
        switch (this.currMoveDirection)
        {
            case SlotGroupsHandler.SlideDirection.left:
                TransformTools.LocalPositionX(this.groups[this.currentItem], this.centerGroupPosition.x - value);
                TransformTools.LocalPositionX(this.groups[this.nextItem], this.currMovingStartPostition.x - value);
                break;
            case SlotGroupsHandler.SlideDirection.right:
                TransformTools.LocalPositionX(this.groups[this.currentItem], this.centerGroupPosition.x + value);
                TransformTools.LocalPositionX(this.groups[this.nextItem], this.currMovingStartPostition.x + value);
                break;
        }
    }

    private void OnFinishProcess()
    {
        // Snaps the new group exactly to the centre, in case the last tween step fell short. It
        // then hides the old group before currentItem moves on.
        this.groups[this.nextItem].localPosition = this.centerGroupPosition;
        this.groups[this.currentItem].gameObject.SetActiveRecursively(false);
        this.currentItem = this.nextItem;
        this.CheckSlider();
        if (this.lockCollider != null)
        {
            this.lockCollider.isTrigger = true;
        }
    }

    /// <summary>
    /// Index in groups of the group now showing at the centre.
    /// </summary>
    private int currentItem;

    public Transform[] groups;

    public Vector3 centerGroupPosition = Vector3.zero;

    public float deltaXPosition;

    public BoxCollider lockCollider;

    public UISlider slider;

    private Vector3 currStaticPosition = Vector3.zero;

    private Vector3 currMovingStartPostition = Vector3.zero;

    private int nextItem;

    private SlotGroupsHandler.SlideDirection currMoveDirection;

    private int maxCountGroups = 3;

    private enum SlideDirection
    {
        left,
        right
    }
}
