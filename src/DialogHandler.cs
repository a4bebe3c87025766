/*
 * Shows a modal dialog described by a WrapWndParams object. The creator hands the params over
 * through SetWndParams before Start runs; Start then fills the caption, description, icon and
 * button slots from them, and OnDestroy removes the window from Dlg.DialogListNGUI. Button clicks,
 * Escape, and Return or Backspace each resolve to one EButton and follow the same path. If a
 * ResultHandler is set, it decides whether the window closes by returning true; otherwise the
 * static ExecuteButtonAction runs a default action, mostly a screen change, and the window is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogHandler : MonoBehaviour
{
	[SerializeField] private UITexture m_Icon;
	[SerializeField] private UILabel m_Description;
	[SerializeField] private UILabel m_Caption;
	[SerializeField] private UIButtonsGroup m_ButtonsGroup;
	[SerializeField] private UIButtonColored[] m_Buttons;
	[SerializeField] private UILabel[] m_ButtonLabels;
	[SerializeField] private UIScrollBar m_Scroll;
	/// <summary>
	/// Stays null until SetWndParams is called; Start and OnClickBtn do nothing while it is null.
	/// </summary>
	WrapWndParams wndParams;
	internal WrapWndParams GetWndParams()
	{
		return wndParams;
	}
	/// <summary>
	/// Ties the registry entry's lifetime to this GameObject, keyed by WindowId.
	/// </summary>
	void OnDestroy() {
		if (wndParams != null) {
			Dlg.DialogListNGUI.Remove(wndParams.WindowId);
		}
	}

	void Awake()
	{
		if(World.UseDebugLog)Debug.Log("Awake dialog ----------------------- " + StackTraceUtility.ExtractStackTrace());

		// Runs before Start, so only the slots that Start reactivates end up visible.
		if (m_ButtonsGroup != null)
		{
			m_Buttons[0].gameObject.SetActiveRecursively(false);
			m_Buttons[1].gameObject.SetActiveRecursively(false);
			m_Buttons[2].gameObject.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// Escape resolves to Cancel if it is listed; otherwise it takes the first listed of Skip,
	/// Later, Exit, Back, No, Ok. It falls back to Cancel if none of these is listed. Example:
	/// Buttons {Yes, No} resolves to No.
	/// </summary>
	void OnGlobalEscapeClick(){
		EButton last = EButton.Cancel;
		if(!wndParams.Buttons.Contains(EButton.Cancel)){
			if(wndParams.Buttons.Contains(EButton.Skip)){
				last = EButton.Skip;
			}
			else if(wndParams.Buttons.Contains(EButton.Later)){
				last = EButton.Later;
			}
			else if(wndParams.Buttons.Contains(EButton.Exit)){
				last = EButton.Exit;
			}
			else if(wndParams.Buttons.Contains(EButton.Back)){
				last = EButton.Back;
			}
			else if(wndParams.Buttons.Contains(EButton.No)){
				last = EButton.No;
			}
			else if(wndParams.Buttons.Contains(EButton.Ok)){
				last = EButton.Ok;
			}
		}

		if (wndParams.ResultHandler != null){
			if(wndParams.ResultHandler(wndParams.Context, last)) {
				Destroy(this.gameObject);
			}
		}
		else{
			ExecuteButtonAction(last);
			Destroy(this.gameObject);
		}
	}
	/// <summary>
	/// Return resolves to Ok, else Accept, Yes or Back, and stays Ok if none of them is listed.
	/// Backspace resolves to Back, else BackEx or Cancel, but a listed No overrides both. Example:
	/// {Cancel, No} with Backspace gives No. Any other key stays invalid and is ignored.
	/// </summary>
	void OnGlobalKeyClick(KeyCode key) {
		EButton key_button = EButton.invalid;
		if(key == KeyCode.Return){
			key_button = EButton.Ok;
			if(!wndParams.Buttons.Contains(EButton.Ok)){
				if(wndParams.Buttons.Contains(EButton.Accept)){
					key_button = EButton.Accept;
				}
				else if(wndParams.Buttons.Contains(EButton.Yes)){
					key_button = EButton.Yes;
				}
				else if(wndParams.Buttons.Contains(EButton.Back)){
					key_button = EButton.Back;
				}
			}
		}
		else if(key == KeyCode.Backspace){
			key_button = EButton.Back;
			if(!wndParams.Buttons.Contains(EButton.Back)){
				if(wndParams.Buttons.Contains(EButton.BackEx)){
					key_button = EButton.BackEx;
				}
				else if(wndParams.Buttons.Contains(EButton.Cancel)){
					key_button = EButton.Cancel;
				}
				if(wndParams.Buttons.Contains(EButton.No)){
					key_button = EButton.No;
				}
			}
		}

		if(key_button == EButton.invalid) return;

		if (wndParams.ResultHandler != null){
			if(wndParams.ResultHandler(wndParams.Context, key_button)) {
				Destroy(this.gameObject);
			}
		}
		else{
			ExecuteButtonAction(key_button);
			Destroy(this.gameObject);
		}
	}
	/// <summary>
	/// Start reads the params only once, so they must be set before the first frame.
	/// </summary>
	internal void SetWndParams(WrapWndParams dlg)
	{
		wndParams = dlg;
	}
	
	// Use this for initialization
	void Start()
	{
		if (wndParams == null) return;
		World.PlayFx(wndParams.sound.ToString());

		if (string.IsNullOrEmpty(wndParams.Message))
		{
			// Hides the caption's parent, so the whole caption block disappears.
			m_Caption.transform.parent.gameObject.SetActiveRecursively(false);
		}
		else
		{
			m_Caption.text = wndParams.Message;
		}

		m_Icon.TextureName = wndParams.IconName;
		// The label invokes OnLebelSetContent by name on this transform after it recalculates its
		// content.
		m_Description.eventReciever = this.transform;
		m_Description.functionNameOnRecalc = "OnLebelSetContent";

		// Substitute parameters into the message
		if (wndParams.Values != null)
		{
			// Each "&key" is replaced with the value's ToString(), and the result is written back
			// into wndParams.Caption. Example: "Won &n gold" with {n: 5} becomes "Won 5 gold".
			foreach (KeyValuePair<string, object> param in wndParams.Values)
			{
				wndParams.Caption = wndParams.Caption.Replace("&" + param.Key, param.Value.ToString());
			}
		}
		m_Description.text = wndParams.Caption;

		// Set text pivot
		if (wndParams.TextPivot != ETextPivot.center)
		{
			m_Description.pivot = (wndParams.TextPivot == ETextPivot.left) ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
			Vector3 tfmpos = m_Description.transform.localPosition;
			// Shifts the label by half its lineWidth toward the pivot side and moves the collider
			// the opposite way by half its width. Example: left pivot, lineWidth 300 gives x -=
			// 150; collider size.x 300 gives center.x = 150.
			tfmpos.x += m_Description.lineWidth * ((wndParams.TextPivot == ETextPivot.left)?-0.5f:0.5f);
			m_Description.transform.localPosition = tfmpos;
			BoxCollider box = m_Description.GetComponent<BoxCollider>();
			Vector3 centr = box.center;
			centr.x = box.size.x * ((wndParams.TextPivot == ETextPivot.left)?0.5f:-0.5f);
			box.center = centr;
		}

		// Create static buttons
		if (wndParams.Buttons.Count == 0) {
			// With no buttons, the third slot becomes a single Ok button with a fixed locale
			// label.
			m_Buttons[2].gameObject.SetActiveRecursively(true);
			UIDlgButtonMessage bmsg = m_Buttons[2].GetComponent<UIDlgButtonMessage>();
			bmsg.m_Btn = EButton.Ok;
			m_ButtonLabels[2].LocaleID = 617;
			m_ButtonLabels[2].UpdateLocale();
			m_ButtonsGroup.Reposition();
		}
		else
		{
			for (int i = 0; i < wndParams.Buttons.Count; i++)
			{
				// The EButton value doubles as the label's LocaleID. Buttons.Count must not exceed
				// the lengths of m_Buttons and m_ButtonLabels.
				m_Buttons[i].ColorNormal = GUIJalrizo.DialogButtonManager.GetButtonStyle((EButton)wndParams.Buttons[i]).ButtonColorNormal;
				m_Buttons[i].ColorPressed = GUIJalrizo.DialogButtonManager.GetButtonStyle((EButton)wndParams.Buttons[i]).ButtonColorPressed;
				m_Buttons[i].m_Button = (EButton)wndParams.Buttons[i];
				m_ButtonLabels[i].LocaleID = (int)wndParams.Buttons[i];
				m_ButtonLabels[i].UpdateLocale();

				UIDlgButtonMessage bmsg = m_Buttons[i].GetComponent<UIDlgButtonMessage>();
				bmsg.m_Btn = (EButton)wndParams.Buttons[i];
				
				m_Buttons[i].gameObject.SetActiveRecursively(true);
			}
			// Repositioning after activation lays out only the visible slots.
			m_ButtonsGroup.Reposition();
		}

		if (m_Icon != null && wndParams.AutoHide)
		{
			// Only runs when AutoHide is true, so useScaleCoeff is always set to true here, and
			// TextScale drives the icon's scale.
			m_Icon.m_UseAutoPixelPerfect = true;
			m_Icon.useScaleCoeff = wndParams.AutoHide;
			m_Icon.scaleCoeff = wndParams.TextScale;
		}
	}

	public void OnLebelSetContent()
	{
		// Detaches the recalc callback and scrolls the text back to the top.
		m_Description.eventReciever = null;
		m_Scroll.scrollValue = 0f;
	}

	public void OnClickBtn(EButton btn)
	{
		// Clicks that arrive before SetWndParams are ignored.
		if (wndParams != null) {
			if (wndParams.ResultHandler != null){
				if(wndParams.ResultHandler(wndParams.Context, btn)) {
					Destroy(this.gameObject);
				}
			}
			else{
				ExecuteButtonAction(btn);
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// Static, so callers without a dialog can run the default actions. Buttons that are not listed
	/// do nothing.
	/// </summary>
	internal static void ExecuteButtonAction(EButton btn){
		switch(btn){
		case EButton.Exit:
			Application.Quit();
			break;
		case EButton.Arena:
			DefaultScreenChange(EScreenID.arena);
			break;
		case EButton.Bartender:
			DefaultScreenChange(EScreenID.bartender);
			break;
		case EButton.Cave:
			DefaultScreenChange(EScreenID.cave);
			break;
		case EButton.Dealer:
			DefaultScreenChange(EScreenID.shrooms);
			break;
		case EButton.Guard:
			DefaultScreenChange(EScreenID.guard);
			break;
		case EButton.Tower:
			DefaultScreenChange(EScreenID.tower);
			break;
		case EButton.Merchant:
			DefaultScreenChange(EScreenID.merchant);
			break;
		case EButton.Spin:
			DefaultScreenChange(EScreenID.game_fortune);
			break;
		case EButton.Tavern:
			DefaultScreenChange(EScreenID.tavern);
			break;
		case EButton.INFBOARD:
			// The infoboard is reset and opened only when it is not already the current screen.
			if(World.GetCurrentScreen() != EScreenID.inf_board) {
				InfoboardHandler.currWndID = 0;
				DefaultScreenChange(EScreenID.inf_board);
			}
			break;
		case EButton.More_Help:
		{
			break;
		}
		case EButton.ReNew:
			GuardResumePrice gBeer = (GuardResumePrice)PriceRegistry.GetPrice(ConfigKey.guard_resume_price);
			// Resumes guarding only if the character's experience exceeds cost_[1]. The hours are
			// 8, or the guard screen's current count when on that screen; otherwise another dialog
			// is shown.
			if(World.GetCurrentScreenBase().GetCharacter().GetExperience() > gBeer.cost_[1])
			{
				int hours = 8;
				if(World.GetCurrentScreen() == EScreenID.guard)
				{
					hours = GuardHandler.GetCurrentHoursCount();
				}
				Packet packet = new ResumeGuardingPacket(hours);
				ServerHandler.QueuePacketWithCallback(packet, null);
			}
			else
			{
				Dlg.ShowDialogWindowNGUI(94);
			}
			break;
		case EButton.Dig_more:
			DefaultScreenChange(EScreenID.cave);
			break;
		}
	}
	/// <summary>
	/// Leaving the quest screen passes null; every other screen passes a fresh ScreenState.
	/// </summary>
	static void DefaultScreenChange(EScreenID id){
		ScreenState packetLeave = null;
		if(World.GetCurrentScreen() != EScreenID.quest) {
			packetLeave = new ScreenState();
		}
		World.GoToScreenWithData(id, packetLeave);
	}
}
