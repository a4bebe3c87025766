/*
 * Runs one magic-book purchase button. InitBook sets the button's look from isEnable and a cost,
 * and OnEnable reapplies it with the stored cost each time the object is enabled. A click runs
 * OnBuyClick, which shows a notice, a refusal or a yes/no dialog. A Yes answer in OnConfirmResult
 * queues a RecipeBuyPacket for Index with OnBookBought as its callback. OnBookBought hands the
 * server reply to cauldronHandler and then shows a dialog chosen by Index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicBookHandler : MonoBehaviour
{
	public int Index;
	public Transform button;
	public UILabel bookName;
	public UILabel bookPrice;
	public UIButton btn;
	/// <summary>
	/// When false, InitBook greys the name, clears the price and disables btn, whatever the cost.
	/// </summary>
	public bool isEnable = true;
	/// <summary>
	/// Stored only by InitBook when the cost is positive, and otherwise stays 0, so OnBuyClick
	/// skips the experience check.
	/// </summary>
	private int bookCost;
	internal GUIAlchemyCauldHandler cauldronHandler;

	public void InitBook(int cost)
	{
		if ( !isEnable ) {
			bookName.color = new Color32(40, 40, 40, (byte)(byte.MaxValue));
			bookPrice.text = string.Empty;
			if ( btn != null ) {
				btn.isEnabled = false;
			}
		} else if ( cost > 0 ) {
			bookCost = cost;
			bookPrice.text = Locale.GetText(1245) + " [dc00c2]" + cost.ToString() + "[-] [i:i_shroo]";
		}
	}

	private void OnEnable()
	{
		// Passes the stored cost, so re-enabling keeps the last positive price or the disabled
		// look.
		InitBook(bookCost);
	}

	/// <summary>
	/// Order matters. If every recipe is already owned, this only shows a notice. Otherwise, a
	/// positive cost above World.GetCharacter().GetExperience() shows a refusal. Only after both checks does it ask
	/// for confirmation.
	/// </summary>
	private void OnBuyClick()
	{
		if ( cauldronHandler.HasAllRecipes() ) {
			WrapWndParams wrapWndParams = new WrapWndParams(1673);
			wrapWndParams.Buttons = new ArrayList {
				EButton.Ok
			};
			wrapWndParams.Message = Locale.GetText(1674);
			wrapWndParams.Caption = Locale.GetText(1673).Replace("&item", bookName.text);
			wrapWndParams.IconName = "ib_confirm";
			wrapWndParams.sound = EDialogSound.ui_message;
			Dlg.ShowDialogWindowNGUI(wrapWndParams);
		} else if ( bookCost > 0 && World.GetCharacter().GetExperience() < bookCost ) {
			WrapWndParams wrapWndParams2 = new WrapWndParams(1638);
			wrapWndParams2.Buttons = new ArrayList {
				EButton.Back
			};
			wrapWndParams2.Message = Locale.GetText(699);
			wrapWndParams2.Caption = Locale.GetText(1638).Replace("&item", bookName.text);
			wrapWndParams2.IconName = "ib_no_shr";
			wrapWndParams2.sound = EDialogSound.ui_negative;
			Dlg.ShowDialogWindowNGUI(wrapWndParams2);
		} else {
			WrapWndParams wrapWndParams3 = new WrapWndParams(878);
			wrapWndParams3.Buttons = new ArrayList {
				EButton.Yes,
				EButton.No
			};
			wrapWndParams3.Message = Locale.GetText(688);
			wrapWndParams3.Caption = Locale.GetText(878) + " [FEA388]" + bookName.text + "[-]";
			wrapWndParams3.IconName = "ib_confirm";
			wrapWndParams3.sound = EDialogSound.ui_message;
			wrapWndParams3.ResultHandler = new ButtonResultHandler(OnConfirmResult);
			Dlg.ShowDialogWindowNGUI(wrapWndParams3);
		}
	}

	private bool OnConfirmResult(object sender, EButton bt)
	{
		// Returns true for every button, and only Yes sends a purchase.
		if ( bt == EButton.Yes ) {
			Packet packet = new RecipeBuyPacket(Index);
			ServerHandler.QueuePacketWithCallback(packet, new EventHandler(OnBookBought));
		}
		return true;
	}

	private void OnBookBought(object sender, EventArgs e)
	{
		// this == null uses Unity's overloaded equality, so a handler that has been destroyed
		// ignores a late reply.
		if ( this == null || sender == null ) {
			return;
		}
		// An error reply stops here, so no dialog is shown and SetMagicBook is not called.
		if ( sender.GetType() == typeof(ServerErrorResponse) ) {
			return;
		}
		if ( cauldronHandler != null ) {
			cauldronHandler.OnBuyMagicBook(sender);
		}
		// Books 1 and 3 show fixed dialogs, and book 2 lists its recipes in the caption. Each
		// passes Index to World.GetCharacter().SetMagicBook afterwards.
		switch ( Index ) {
			case 1:
			Dlg.ShowDialogWindowNGUI(203);
			World.GetCharacter().SetMagicBook(Index);
			break;
			case 2:
			string text = string.Empty;
			string text2 = string.Empty;
			if ( sender != null ) {
				// For book 2 the reply is cast to an ArrayList of dictionaries. Each entry holding
				// a recipe with id 3 or above adds one line to the caption.
				ArrayList arrayList = (ArrayList)sender;
				foreach ( Dictionary<string, object> dictionary in arrayList ) {
					if ( dictionary.ContainsKey("recipe") ) {
						Dictionary<string, object> dictionary2 = (Dictionary<string, object>)dictionary["recipe"];
						if ( (int)dictionary2["id"] >= 3 ) {
							string text3 = string.Empty;
							if ( dictionary2.ContainsKey("ingredients") ) {
								text3 = dictionary2["ingredients"].ToString();
							}
							// ingredients is read as a space-separated list, and only the first
							// four keys are shown.
							string[] array = text3.Trim().Split(new char[] { ' ' });
							if ( array.Length != 0 ) {
								string text4 = (array.Length <= 0) ? string.Empty : array[0];
								string text5 = (array.Length <= 1) ? string.Empty : array[1];
								string text6 = (array.Length <= 2) ? string.Empty : array[2];
								string text7 = (array.Length <= 3) ? string.Empty : array[3];
								string text8 = string.Empty;
								if ( dictionary2.ContainsKey("result_key") ) {
									text8 = dictionary2["result_key"].ToString();
								}
								// text is reset after each recipe, so a recipe's first icon gets
								// two leading newlines and later ones get " + ". For example,
								// ingredients "a b" with result "c" give newlines, icon(a) +
								// icon(b) = icon(c).
								text += (text4 == string.Empty) ? string.Empty : ((text == string.Empty) ? "\n\n" : " + ") + InfoBoardTools.GetIngredientsIcoByKey(text4);
								text += (text5 == string.Empty) ? string.Empty : ((text == string.Empty) ? "\n\n" : " + ") + InfoBoardTools.GetIngredientsIcoByKey(text5);
								text += (text6 == string.Empty) ? string.Empty : ((text == string.Empty) ? "\n\n" : " + ") + InfoBoardTools.GetIngredientsIcoByKey(text6);
								text += (text7 == string.Empty) ? string.Empty : ((text == string.Empty) ? "\n\n" : " + ") + InfoBoardTools.GetIngredientsIcoByKey(text7);
								// When every ingredient slot is empty, the line is just " = " and
								// the result icon, with no leading newlines.
								text = text + " = " + InfoBoardTools.GetIngredientsIcoByKey(text8);
								text2 += text;
								text = string.Empty;
							}
						} else {
							// Recipes with an id below 3 add nothing to the caption.
							text = string.Empty;
						}
					}
				}
			}
			WrapWndParams wrapWndParams = new WrapWndParams(1653);
			wrapWndParams.Message = Locale.GetText(1655);
			wrapWndParams.sound = EDialogSound.ui_positive;
			// The caption is text 1653 followed by every recipe line collected above.
			wrapWndParams.Caption = Locale.GetText(1653) + text2;
			wrapWndParams.IconName = "ib_cauldron";
			wrapWndParams.Buttons = new ArrayList {
				EButton.Ok
			};
			Dlg.ShowDialogWindowNGUI(wrapWndParams);
			World.GetCharacter().SetMagicBook(Index);
			break;
			case 3:
			Dlg.ShowDialogWindowNGUI(205);
			World.GetCharacter().SetMagicBook(Index);
			break;
		}
	}

	public MagicBookHandler()
	{
	}
}
