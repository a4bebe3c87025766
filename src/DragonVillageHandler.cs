/*
 * Loops the configured dragon animation from Awake and starts with the flame off, while OnFlame
 * passes its argument on to the flame root.
 */
using UnityEngine;

public class DragonVillageHandler : MonoBehaviour
{
	[SerializeField] private EDragonAnim m_CurrAnim = EDragonAnim.idle_napalm;
	[SerializeField] private AnimationHandler m_AnimHandler;
	[SerializeField] private Transform m_FlameRoot;
	private float sec = 1;
	private float time;
	[SerializeField] private Transform m_FireBall;
	private Transform fire_ball_instance;

	void OnFlame(string on)
	{
		m_FlameRoot.gameObject.SendMessage("OnEmmit", on);
	}


	void Awake()
	{
		m_AnimHandler.Play(m_CurrAnim.ToString(), WrapMode.Loop);
	}

	void Start()
	{
		m_FlameRoot.gameObject.SendMessage("OnEmmit", "0");
	}

	/// <summary>
	/// With too little health a dialog is shown; otherwise the dragon screen opens only when the
	/// timer check returns false.
	/// </summary>
	private void OnDragonClick(int prm)
	{
		if (!DragonMapHandler.HasMinimumHealth())
		{
			Dlg.ShowDialogWindowNGUI(250);
			return;
		}

		if (!World.IsDragonTimerBelowThreshold())
		{
			World.GoToScreenWithData(EScreenID.game_dragon, new ScreenState());
		}
	}
}
