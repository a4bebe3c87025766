/*
 * Guild treasury screen with three windows chosen by tab: treasury editing (0), the player's
 * contribution (1) and treasury information (2). Awake hides the member template and builds one
 * list of contribution amounts each for gold and shrooms, from the character's GetGold and
 * GetExperience values. Each slider's step indexes its list, so moving a slider changes the amount
 * shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildTreasuryHandler : BaseScreenHandler
{
	public Transform[] windows;

	public UITabButton[] tabsButtons;

	public UITableChat membersTable;
	public Transform memberBlank;

	public UIInput editInputGold;
	public UIInput editInputShrooms;
	public Transform periodGroupGold;
	public Transform periodGroupShrooms;
	public UILabel editLabelCurrentGold;
	public UILabel editLabelCurrentShrooms;

	public UILabel contrCurPeriodGold;
	public UILabel contrCurDebtGold;
	public UILabel contrSumGold;

	public UILabel contrCurPeriodShrooms;
	public UILabel contrCurDebtShrooms;
	public UILabel contrSumShrooms;

	/// <summary>
	/// Because this field is static, the last opened window comes back the next time the screen
	/// opens. It starts at the contribution window.
	/// </summary>
	internal static int currentWindow = 1;
	public UILabel labelTreasury;
	public UISlider sliderGold;
	public UISlider sliderShrooms;

	internal int periodGold = 1;
	internal int periodShrooms = 2;
	internal int defaultGoldInput = 1500;
	internal int defaultShroomsInput = 0;
	internal int goldDebt = 150;
	internal int shroomsDebt = 10;

	internal int goldPeriodLimit = 0;
	internal int shroomsPeriodLimit = 0;

	List<int> contoubitionGold = new List<int>();
	List<int> contoubitionShrooms = new List<int>();

	int startStepGold = 0;
	int startStepShrooms = 0;

	FightRecord guildInfo;

	void Awake()
	{
		guildInfo = World.OwnGuild;
		memberBlank.gameObject.SetActiveRecursively(false);
		memberBlank.parent = transform;
		FightRecord.SetTreasuryContent(labelTreasury);

		FleshData();
	}

	private void FleshData()
	{
		CreateContributionLists(ref contoubitionGold, World.GetCharacter().GetGold());
		CreateContributionLists(ref contoubitionShrooms, World.GetCharacter().GetExperience());
		sliderGold.NumberOfSteps = contoubitionGold.Count;
		sliderShrooms.NumberOfSteps = contoubitionShrooms.Count;

		// The step is clamped to the slider's step count. With an empty list both limits are 0.
		sliderGold.SetCurrentStep(Mathf.Clamp(startStepGold, 0, sliderGold.NumberOfSteps));
		sliderShrooms.SetCurrentStep(Mathf.Clamp(startStepShrooms, 0, sliderShrooms.NumberOfSteps));
	}

	protected override void Start()
	{
		base.Start();
		SetWindow(currentWindow);
		FleshTabs(currentWindow);
		World.ToggleTransition(false);
	}

	private void SetWindow(int id)
	{
		// Ids outside 0 to 2 still change currentWindow but refresh no window.
		currentWindow = id;
		NGUITools.SetActiveTransform(windows, id);
		switch (id)
		{
			case 0://Попонение казны
				SetWindowEditTreasure();
				break;
			case 1://Вклад
				SetWindowMyContribution();
				break;
			case 2://Информация
				SetWindowAboutTreasure();
				break;
		}
	}

	private void FleshTabs(int id)
	{
		if (tabsButtons != null && tabsButtons.Length > 1)
		{
			// Indexes the tabs by window id, so tab order must match the windows array.
			tabsButtons[id].isSelected = true;
		}
	}

	//-------EDIT treasure------
	private void SetWindowEditTreasure()
	{
		UICheckbox.SetActiveInGroup(periodGroupGold, periodGold);
		UICheckbox.SetActiveInGroup(periodGroupShrooms, periodShrooms);

		editLabelCurrentGold.text = Locale.GetText(1873) + " " + ColorManager.GetColorNGUI(EColor.gold)
			+ guildInfo.Money1.ToString()
			+ "[-] [i:i_gold]";

		editLabelCurrentShrooms.text = Locale.GetText(1873) + " " + ColorManager.GetColorNGUI(EColor.shrooms)
			+ guildInfo.Money2.ToString()
			+ "[-] [i:i_shroo]";

		// The inputs are reset to the default amounts each time this window opens.
		editInputGold.text = defaultGoldInput.ToString();
		editInputShrooms.text = defaultShroomsInput.ToString();
	}

	private void OnChangePeriodGold(UICheckbox sender)
	{
		if (World.UseDebugLog)
			Debug.LogWarning("OnChangePeriodGold = " + sender.Index);
	}

	private void OnChangePeriodShrooms(UICheckbox sender)
	{
		if (World.UseDebugLog)
			Debug.LogWarning("OnChangePeriodShrooms = " + sender.Index);
	}

	private void OnSubmitGold()
	{
		if (!ValideteInput(editInputGold.text))
		{
			if (World.UseDebugLog)
				Debug.LogWarning("AAAAAAaaaaaaa wrong number //TODO Dialog");
			return;
		}
	}

	private void OnSubmitShrooms()
	{
		if (!ValideteInput(editInputShrooms.text))
		{
			if (World.UseDebugLog)
				Debug.LogWarning("BBBBBBBBBbbbbbbbb wrong number //TODO Dialog");
			return;
		}
	}

	//Проверяет на соответствие регурярным выражениям
	internal bool ValideteInput(string sum)
	{
		if (name != null)
		{
			// Accepts only strings of up to ten digits, including the empty string. Signs, spaces
			// and separators fail.
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"^[0-9]{0,10}$");
			return re.IsMatch(sum);
		}
		return false;
	}

	private void OnSetClick(GameObject sender)
	{
		if (!ValideteInput(editInputGold.text))
		{
			if (World.UseDebugLog)
				Debug.LogWarning("AAAAAAaaaaaaa wrong number //TODO Dialog");
		}

		if (!ValideteInput(editInputShrooms.text))
		{
			if (World.UseDebugLog)
				Debug.LogWarning("BBBBBBBBBbbbbbbbb wrong number //TODO Dialog");
		}
	}
	//--------------------------

	private void SetWindowAboutTreasure()
	{
		FightRecord.SetTreasuryContent(labelTreasury);
	}

	private void SetWindowMyContribution()
	{
		FleshContributionText();
		FleshSumTreasuryText();

		contrCurPeriodGold.text = Locale.GetText(1867) + " [i:i_gold]";
		// Each debt value replaces "&value" inside NGUI color markup closed by "[-]".
		contrCurDebtGold.text = Locale.GetText(1868).Replace("&value", "[ebb31b]"
			+ goldDebt.ToString()
			+ "[-]") + " [i:i_gold]";

		contrCurPeriodShrooms.text = Locale.GetText(1867) + " [i:i_shroo]";
		contrCurDebtShrooms.text = Locale.GetText(1868).Replace("&value", "[bb44bb]"
			+ shroomsDebt.ToString()
			+ "[-]") + " [i:i_shroo]";
	}

	private void FleshContributionText()
	{
		// Shows the list entry at the slider's current step, or 0 when the list is empty.
		contrSumGold.text = Locale.GetText(1869).Replace("&value", "[ebb31b]"
			+ (contoubitionGold.Count > 0 ? contoubitionGold[sliderGold.currentStep] : 0).ToString()
			+ "[-]") + " [i:i_gold]";
	}

	private void FleshSumTreasuryText()
	{
		// Works like FleshContributionText, but reads the shrooms list and slider.
		contrSumShrooms.text = Locale.GetText(1869).Replace("&value", "[bb44bb]"
			+ (contoubitionShrooms.Count > 0 ? contoubitionShrooms[sliderShrooms.currentStep] : 0).ToString()
			+ "[-]") + " [i:i_shroo]";
	}

	private void OnSliderGoldChange(UISlider sender)
	{
		FleshContributionText();
	}

	private void OnSliderShroomsChange(UISlider sender)
	{
		FleshSumTreasuryText();
	}

	/// <summary>
	/// Builds steps 1 to 5, 10 to 50, 100 to 500 and so on, and the first step that reaches or
	/// passes moneyCount is replaced by moneyCount. Example: 37 gives 1,2,3,4,5,10,20,30,37, and
	/// 1500 gives 17 steps ending 1000,1500. The caller's list is replaced, not cleared, and a
	/// negative count yields one entry holding that count.
	/// </summary>
	private void CreateContributionLists(ref List<int> lst, int moneyCount)
	{
		lst = new List<int>();
		// No money yields an empty list, which the text methods show as 0.
		if (moneyCount == 0)
			return;

		if (moneyCount == 1)
		{
			lst.Add(1);
			return;
		}

		int decsSt = 1;
		bool isEnough = false;
		while (!isEnough)
		{
			for (int i = 1; i < 6; i++)
			{
				lst.Add(i * decsSt);
				if (i * decsSt > moneyCount)
				{
					lst[lst.Count - 1] = moneyCount;
					return;
				}
				else
				{
					if (i * decsSt == moneyCount)
					{
						lst[lst.Count - 1] = moneyCount;
						return;
					}
				}
			}
			decsSt *= 10;
		}
	}
}
