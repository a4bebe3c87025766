/*
 * Runs a tutorial step that waits for a tap on the screen. Init locks the UI and this step's
 * collider, adds a button message that calls OnClickScreen, starts a one-second wait whose
 * OnWaitDone turns the collider back on, and may show a swipe hand under a named parent. A tap
 * sets m_Stop; Stop calls the element's close function when one is named, notifies, and through
 * ResetLocks unlocks the UI and destroys the swipe hand.
 */
using System;
using System.Collections;
using UnityEngine;

internal partial class TutorialWaitAction2 : TBaseAction
{
	public TutorialWaitAction2()
	{
	}

	private void OnClickScreen()
	{
		this.m_Stop = true;
	}

	protected override void Init(ElementTutorial et)
	{
		this.bep = new ArrayList();
		UIButtonMessage uibuttonMessage = base.gameObject.AddComponent<UIButtonMessage>();
		uibuttonMessage.functionName = "OnClickScreen";
		uibuttonMessage.target = base.transform.gameObject;
		this.BringToFront(et);
		WrapAssignDelegate action = new WrapAssignDelegate(this.OnWaitDone, 1f);
		this.StartDone();
		World.Instance.StartCoroutineByName("WaitForTime", action);
		this.SetLocked(true);
		if (et.UseSwipeObject)
		{
			// SwipeLR picks the left-right hand prefab; if the named parent is not found, the hand
			// stays where CreateDialog placed it.
			string name = (!et.SwipeLR) ? "GUIInterface/GUITutorSwipeHand" : "GUIInterface/GUITutorSwipeHandLR";
			this.m_Swipe = World.CreateDialog(name, "Swipe", false);
			GameObject gameObject = GameObject.Find(et.SwipeParentName);
			if (gameObject != null)
			{
				this.m_Swipe.transform.parent = gameObject.transform;
				this.m_Swipe.transform.localScale = Vector3.one;
			}
		}
	}

	protected override void Stop()
	{
		if (this.m_et.CallFuncClose != string.Empty)
		{
			World.GetCurrentScreenBase().CallFunc(this.m_et.CallFuncClose);
		}
		this.Notify(null, null);
		this.ResetLocks();
	}

	internal override void ResetLocks()
	{
		this.SetLocked(false);
		this.m_Stop = true;
		UnityEngine.Object.Destroy(this.m_Swipe);
	}

	private GameObject m_Swipe;

	private ArrayList bep;

	/// <summary>
	/// While locked the rest of the UI and this step's tap catcher are off; the catcher comes back
	/// a second later (OnWaitDone), so a tap right at the start does not end the step.
	/// </summary>
	private void SetLocked(bool locked)
	{
		Options options = new Options();
		options.enabled = !locked;
		World.GetUiRootObject().SendMessage("SetEnable", options, SendMessageOptions.DontRequireReceiver);
		if (base.collider != null)
		{
			base.collider.enabled = !locked;
		}
	}

	private void OnWaitDone(UnityEngine.Object assigned, WrapAssignDelegate wd)
	{
		if (this != null && base.collider != null)
		{
			base.collider.enabled = true;
		}
	}
}
