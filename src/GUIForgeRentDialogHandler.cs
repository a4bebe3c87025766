/*
 * Rental dialog offering three options: two priced in gold (30 and 200) and one priced in
 * experience (300). Start fills the cost labels from localized texts and enables each button only
 * if the balance covers its price. A click re-checks the balance. If it falls short, a negative
 * dialog appears and this dialog stays open. Otherwise DialogClosed is invoked with true as its
 * sender, and the dialog destroys itself; Back does the same with false.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIForgeRentDialogHandler : MonoBehaviour
{
	public UILabel LabelCost1;
	public UILabel LabelCost2;
	public UILabel LabelCost3;
	public UIButtonColored buttonRent1;
	public UIButtonColored buttonRent2;
	public UIButtonColored buttonRent3;
	
	internal EventHandler DialogClosed;
	int costGold1;
	int costGold2;
	int costShroo;
	void Start()
	{
		UpdateLabelsCost();
	}
	void UpdateLabelsCost()
	{
		costGold1 = 30;
		costGold2 = 200;
		costShroo = 300;
		LabelCost1.text = Locale.GetText(2012).Replace("&value", costGold1.ToString());
		LabelCost2.text = Locale.GetText(2012).Replace("&value", costGold2.ToString());
		LabelCost3.text = Locale.GetText(2019).Replace("&value", costShroo.ToString());
		// Buttons need the balance to be strictly greater than the cost, so exactly 30 gold leaves
		// the 30-gold button disabled.
		buttonRent1.IsEnable = (World.GetCharacter().GetGold() > costGold1);
		buttonRent2.IsEnable = (World.GetCharacter().GetGold() > costGold2);
		buttonRent3.IsEnable = (World.GetCharacter().GetExperience() > costShroo);
	}

	void OnBackClick()
	{
		// The outcome travels as a boxed bool in the sender slot, and the event args are null;
		// GUIForgeVillageHandler reads it that way.
		if(DialogClosed != null)
			DialogClosed(false, null);
		Destroy(gameObject);
	}

	void OnRent1Click()
	{
		ShowNotEnoughtDialogOrSuccess(costGold1, 0);
	}
	
	void OnRent2Click()
	{
		ShowNotEnoughtDialogOrSuccess(costGold2, 0);
	}

	void OnRent3Click()
	{
		ShowNotEnoughtDialogOrSuccess(0,costShroo);
	}

	/// <summary>
	/// Gold is checked before experience. A zero price on one side never blocks as long as that
	/// balance is not negative, which is how each rent option checks only one currency.
	/// </summary>
	void ShowNotEnoughtDialogOrSuccess(int costGold, int costShroo)
	{
		if(costGold > World.GetCharacter().GetGold())
		{
			WrapWndParams dialogParams = new WrapWndParams(2054);
			dialogParams.IconName = "ib_forge_smith_angry";
			dialogParams.Message = Locale.GetText(697);
			dialogParams.Caption = Locale.GetText(2054);
			dialogParams.sound = EDialogSound.ui_negative;
			dialogParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			Dlg.ShowDialogWindowNGUI(dialogParams);
		}
		else if(costShroo > World.GetCharacter().GetExperience())
		{
			
			WrapWndParams dialogParams = new WrapWndParams(2055);
			dialogParams.IconName = "ib_forge_smith_angry";
			dialogParams.Message = Locale.GetText(699);
			dialogParams.Caption = Locale.GetText(2055);
			dialogParams.sound = EDialogSound.ui_negative;
			dialogParams.Buttons = new ArrayList
			{
				EButton.Cave,
				EButton.Dealer,
				EButton.Back
			};
			Dlg.ShowDialogWindowNGUI(dialogParams);
		}
		else
		{
			if(DialogClosed != null)
				DialogClosed(true, null);
			Destroy(gameObject);
		}
	}
	
}
