/*
 * Drives the left and right arrows that page a draggable panel between screens. An arrow is hidden
 * when the index reaches that side's bound for the current screen. The tutorial methods move both
 * arrows to a given z for a while and later restore them.
 */
using UnityEngine;

public class WebArrowHandler : MonoBehaviour
{
	private float savedRightZ;

	private float savedLeftZ;

	[SerializeField]
	private UIDraggablePanel m_Panel;

	[SerializeField]
	private UITexture m_Left;

	[SerializeField]
	private UITexture m_Right;

	public WebArrowHandler()
	{
	}

	private void Awake()
	{
		// Both Awake and OnEnable deactivate the whole object, so it turns itself off each time it
		// is enabled.
		base.gameObject.SetActiveRecursively(false);
	}

	private void OnEnable()
	{
		base.gameObject.SetActiveRecursively(false);
	}

	private void OnWebArrow(int prm)
	{
		int num = UIDraggablePanel.mCurrentScreen;
		// A value of 0 moves to the previous screen index, and any other value moves to the next.
		if (prm == 0)
		{
			num--;
		}
		else
		{
			num++;
		}
		this.TutorialOnWebArrowNextScreen(num);
	}

	private void TutorialOnWebArrowNextScreen(int curr)
	{
		this.ResetArrows2Curr(curr);
		this.m_Panel.SetCurrentScreen(curr);
	}

	private void ResetArrows2Curr(int curr)
	{
		EScreenID escreenID = World.GetCurrentScreen();
		int num = 0;
		int num2 = 0;
		// The bounds depend on the screen: village runs from 1 to -1, mansion from 0 to -1, and
		// all others from 0 to 0. The left arrow hides at the upper bound and the right arrow at
		// the lower one. For example, on the village at 1 only the right arrow shows, and on other
		// screens at 0 both arrows hide.
		if (escreenID == EScreenID.village)
		{
			num = 1;
			num2 = -1;
		}
		if (escreenID == EScreenID.mansion)
		{
			num = 0;
			num2 = -1;
		}
		if (curr >= num)
		{
			curr = num;
			this.m_Left.gameObject.SetActiveRecursively(false);
		}
		else if (!this.m_Left.gameObject.active)
		{
			this.m_Left.gameObject.SetActiveRecursively(true);
		}
		if (curr <= num2)
		{
			curr = num2;
			this.m_Right.gameObject.SetActiveRecursively(false);
		}
		else if (!this.m_Right.gameObject.active)
		{
			this.m_Right.gameObject.SetActiveRecursively(true);
		}
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
	}

	private void ReInitEscreen(int curr)
	{
		this.ResetArrows2Curr(curr);
	}

	private void ReinitWebArrows()
	{
	}

	private void TutorialReset_Z()
	{
		Vector3 localPosition = this.m_Left.transform.parent.localPosition;
		// The restored z never goes above -18, so a saved -5 becomes -18 while a saved -25 stays.
		// If TutorialSet_ZOrderColliderArrow has not run first, the saved values are 0 and both
		// arrows get -18.
		localPosition.z = ((this.savedLeftZ > -18f) ? -18f : this.savedLeftZ);
		this.m_Left.transform.parent.localPosition = localPosition;
		localPosition = this.m_Right.transform.parent.localPosition;
		localPosition.z = ((this.savedRightZ > -18f) ? -18f : this.savedRightZ);
		this.m_Right.transform.parent.localPosition = localPosition;
	}

	private void TutorialSet_ZOrderColliderArrow(float z)
	{
		this.savedLeftZ = this.m_Left.transform.parent.localPosition.z;
		this.savedRightZ = this.m_Right.transform.parent.localPosition.z;
		this.m_Left.transform.parent.localPosition = new Vector3(this.m_Left.transform.parent.localPosition.x, this.m_Left.transform.parent.localPosition.y, z);
		this.m_Right.transform.parent.localPosition = new Vector3(this.m_Right.transform.parent.localPosition.x, this.m_Right.transform.parent.localPosition.y, z);
	}
}
