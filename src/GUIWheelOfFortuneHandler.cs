using System;
using UnityEngine;

/// <summary>
/// The wheel of fortune (GUIInterface/MiniGames/WheelOfFortune), offered once a day. Opening it
/// asks the server for the wheel (which also brings the last play time); a spin brings the eight
/// prizes laid round the wheel, which then turns a few times and stops with the first one under
/// the pointer: that is the prize won.
/// </summary>
public class GUIWheelOfFortuneHandler : MonoBehaviour
{
	internal static bool IsActive;

	public Transform wheel;
	public UIButton buttonSpin;
	public UITexture[] sectorTextures;
	public UISprite[] sectorSprites;
	public UILabel[] sectorLabels;
	public float spinTime = 4f;
	public int spinTurns = 5;

	private void Awake()
	{
		IsActive = true;
	}

	private void Start()
	{
		buttonSpin.isEnabled = false;
		ServerHandler.QueuePacketWithCallback(new WheelInitPacket(), new EventHandler(OnWheelInit));
	}

	private void OnDestroy()
	{
		IsActive = false;
	}

	private void OnWheelInit(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		buttonSpin.isEnabled = true;
	}

	private void OnSpinClick()
	{
		buttonSpin.isEnabled = false;
		ServerHandler.QueuePacketWithCallback(new WheelSpinPacket(), new EventHandler(OnSpinResult));
	}

	private void OnSpinResult(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		// Before its day is out the server refuses the spin: the time left until the next one shows.
		if (sender is ServerErrorResponse)
		{
			int left = World.GetCharacter().wheel_last_play_time + 86400 - (int)World.GetServerTime();
			WrapWndParams wait = new WrapWndParams();
			wait.Message = Locale.GetText(1896);
			TimeSpan time = TimeSpan.FromSeconds(Mathf.Max(left, 0));
			wait.Caption = string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
			wait.IconName = "ib_fairgirl";
			wait.sound = EDialogSound.ui_negative;
			wait.ResultHandler = new ButtonResultHandler(OnPrizeClosed);
			Dlg.ShowDialogWindowNGUI(wait);
			return;
		}
		World.WheelData = (WheelOfFortuneData)sender;
		World.GetCharacter().wheel_last_play_time = (int)World.GetServerTime();
		for (int i = 0; i < sectorLabels.Length; i++)
		{
			WheelOfFortuneResult prize = World.WheelData.GetWin(i + 1);
			sectorTextures[i].TextureName = prize.textureName;
			sectorSprites[i].spriteName = prize.spriteName;
			sectorLabels[i].text = prize.count > 0 ? prize.count.ToString() : string.Empty;
		}
		TweenValue tween = TweenValue.Begin(gameObject, spinTime, 360f * spinTurns);
		tween.from = 0f;
		tween.method = UITweener.Method.EaseOut;
		tween.customFunction = "RotateWheel";
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnSpinFinished";
	}

	private void RotateWheel(float angle)
	{
		wheel.localEulerAngles = new Vector3(0f, 0f, -angle);
	}

	private void OnSpinFinished()
	{
		WheelOfFortuneResult prize = World.WheelData.GetWin(1);
		WrapWndParams wndParams = new WrapWndParams();
		wndParams.Message = Locale.GetText(1896);
		wndParams.Caption = prize.name != string.Empty ? prize.name : "[i:" + prize.spriteName + "] " + prize.count;
		wndParams.IconName = "ib_fairgirl";
		wndParams.sound = EDialogSound.ui_pop_up;
		wndParams.ResultHandler = new ButtonResultHandler(OnPrizeClosed);
		Dlg.ShowDialogWindowNGUI(wndParams);
	}

	private bool OnPrizeClosed(object sender, EButton btn)
	{
		World.GoBackScreen();
		return true;
	}
}
