/*
 * Shows a dragon's server rating one page at a time. When the slider drag ends, RequestPage clears
 * the old rows, locks the controls and queues a DragonRatingPacket for that page. OnRatingReceived
 * then unlocks the controls and stores the player's page and position. It also sets the slider's
 * step count to the page count, clones the hidden template for each entry through AddItem and sets
 * the scroll. The where-I button scrolls at once when the player's page is already shown, or
 * leaves scrollToUser set for the next response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonRatingInfHandler : MonoBehaviour
{
	[SerializeField] private Transform m_Template;
	[SerializeField] private UITable m_Table;
	[SerializeField] private UIButtonColored buttonWhereI;

	public UILabel pageInfoLabel;
	public UISlider slider;
	public UIPanel ratingPanel;
	/// <summary>
	/// Pages are 1-based and slider steps 0-based; userPage and userPosition stay -1 until a
	/// response gives them.
	/// </summary>
	private int currentPage = 1;
	private int totalPages = 1;
	private int userPage = -1;
	private int userPosition = -1;
	/// <summary>
	/// Set by OnWhereIClick, then applied and cleared by the next OnRatingReceived.
	/// </summary>
	private bool scrollToUser;

	private int dragon_id;

	void Awake ()
	{
		m_Template.gameObject.SetActiveRecursively(false);
	}

	private void OnSliderChangeEnd(UISlider sender)
	{
		// Step 2 becomes page 3.
		currentPage = sender.currentStep + 1;
		this.UpdatePageInfo(this.currentPage, sender.NumberOfSteps);
		this.RequestPage();
	}

	private void OnSliderChange(UISlider sender)
	{
		// Only OnRatingReceived re-enables the slider.
		slider.IsEnable(false);
	}

	private void UpdatePageInfo(int cur, int total)
	{
		pageInfoLabel.text = Locale.GetText(1193) + "\n" + cur + "/" + total;
	}

	private void RequestPage()
	{
		slider.IsEnable(false);
		ratingPanel.enabled = false;

        SetWhereIEnabled(false);

		// Old rows are removed before the request so that only the new page's rows remain; the
		// check keeps the template.
		foreach (DragonRatingItemHandler child in this.m_Table.GetComponentsInChildren<DragonRatingItemHandler>())
		{
			if (child.transform != this.m_Template)
				Destroy(child.gameObject);
		
		}

        if (currentPage == 0)
            currentPage = 1;

		Packet packet = new DragonRatingPacket(this.dragon_id.ToString(), this.currentPage);
		ServerHandler.QueuePacketWithCallback(packet, new EventHandler(this.OnRatingReceived));
	}

	private void OnRatingReceived(object sender, EventArgs eventData)
	{
		// Unity's equality makes this true once the component is destroyed, so a response that
		// arrives after the window closed is ignored.
		if (this == null || sender == null)
			return;

		ratingPanel.enabled = true;
		slider.IsEnable(true);
		Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
		Dictionary<string, object> dictionary2 = null;
		if (dictionary.ContainsKey("user_place"))
		{
			dictionary2 = (Dictionary<string, object>)dictionary["user_place"];
			if (dictionary2 != null)
			{
				if (dictionary2.ContainsKey("position"))
					this.userPosition = (int)dictionary2["position"];
				if (dictionary2.ContainsKey("page"))
					this.userPage = (int)dictionary2["page"];
			}

			// Enabled whenever user_place is present, even if it lacks position or page.
			SetWhereIEnabled(true);
		} else
			SetWhereIEnabled(false);

		if (dictionary.ContainsKey("total_pages"))
		{
			this.totalPages = (int)dictionary["total_pages"];
			slider.NumberOfSteps = this.totalPages;
			this.UpdatePageInfo(this.currentPage, this.totalPages);
		}
		
		if (dictionary.ContainsKey("rating"))
		{
			ArrayList list = (ArrayList)dictionary["rating"];
			int num = 0;
			foreach (object obj2 in list)
			{
				RankingRow data = new RankingRow((Dictionary<string, object>)obj2);
				this.AddItem(data, ++num);
			}
		}

		if (scrollToUser)
		{
			Vector3 localPosition = m_Table.transform.parent.localPosition;
			// Offset of the player's row within the page, taking 20 rows per page and keeping 3
			// above. Position 47 on page 3 gives 47 - 3 - 40 = 4; results under 3 become 0 and
			// results over 16 are capped at 16.
			int num = this.userPosition - 3 - Mathf.Clamp(this.userPage - 1, 0, this.totalPages) * 20;
			if (num < 3)
				num = 0;
			if (num > 16)
				num = 16;

			// Rows are 46 high, and the clip moves opposite to the panel so the view stays put
			// while the content scrolls: offset 4 gives y = 182 and clip.y = -184.
			localPosition.y = (float)num * 46f - 2f;
			m_Table.transform.parent.localPosition = localPosition;

			Vector4 clip = m_Table.transform.parent.GetComponent<UIPanel>().clipRange;
			clip.y = -num * 46f;
			m_Table.transform.parent.GetComponent<UIPanel>().clipRange = clip;
		}
		else if (m_Table.transform.parent.localPosition.y > 0f)
		{
			
			Vector3 localPosition = m_Table.transform.parent.localPosition;
			localPosition.y = -2;
			m_Table.transform.parent.localPosition = localPosition;
			Vector4 clip = m_Table.transform.parent.GetComponent<UIPanel>().clipRange;
			clip.y = 0;
			m_Table.transform.parent.GetComponent<UIPanel>().clipRange = clip;
		}

		scrollToUser = false;
		m_Table.repositionNow = true;
    }

	private void OnGlobalBackClick()
	{
		Destroy(base.gameObject);
	}

	internal void Init(int dragonID)
	{
		dragon_id = dragonID;
		slider.NumberOfSteps = 1;
		slider.currentStep = 1;
	}

	void Start()
	{
	}

	private void OnWhereIClick()
	{
		if (userPosition != -1 && userPage != -1)
		{
			if (slider.currentStep != userPage - 1)
			{
				scrollToUser = true;
				this.currentPage = this.userPage;
				// No request is sent here; the flag waits for the next OnRatingReceived.
				this.slider.currentStep = this.userPage - 1;
			}
			else
			{
			   
				Vector3 localPosition = m_Table.transform.parent.localPosition;
				int num = this.userPosition - 3 - Mathf.Clamp(this.userPage - 1, 0, this.totalPages) * 20;
				if (num < 3)
					num = 0;
				if (num > 16)
					num = 16;

				localPosition.y = (float)num * 46f - 2f;
				m_Table.transform.parent.localPosition = localPosition;

				Vector4 clip = m_Table.transform.parent.GetComponent<UIPanel>().clipRange;
				clip.y = -num * 46f;
				m_Table.transform.parent.GetComponent<UIPanel>().clipRange = clip;
			}
		}

	}

	private void SetWhereIEnabled(bool _enable)
    {
		if (buttonWhereI == null)
			return;
		buttonWhereI.GetComponent<UIButtonColored>().IsEnable = _enable;
	}

	private void OnBackClick()
	{
		Destroy(base.gameObject);
	}

	private void AddItem(RankingRow rd, int index)
	{
		GameObject _obj = (GameObject)Instantiate (m_Template.gameObject);
		// The template is kept hidden (Awake); its rows are shown.
		_obj.SetActiveRecursively(true);
		// Index 7 becomes 007Item, so text order matches index order.
		_obj.name = index.ToString().PadLeft(3, '0') + "Item";
		_obj.transform.parent = m_Table.transform;
		_obj.transform.localScale = Vector3.one;
		_obj.transform.localPosition = m_Template.transform.localPosition;
		DragonRatingItemHandler script = _obj.GetComponent<DragonRatingItemHandler>();

		string gold = rd.Item == "-" ? string.Empty : "+ ";
		if (rd.UserId == World.GetCharacter().m_UserID_int)
		{
			script.m_SP1.spriteName = script.m_SP4.spriteName = script.m_SP3.spriteName = script.m_SP2.spriteName = "c_gre";
		}

		script.m_Num.text = rd.position;
		string btype = "[i:i_gold]";
		if (rd.Money2 != string.Empty)
			btype = gold + rd.Money2 + " [i:i_shroo]";
		script.m_UserName.text = rd.UserName;
        script.m_Damage.text = rd.Points == string.Empty ? "0" : rd.Points;
        script.m_Reward.text = btype;
		// An item of - means none and hides the icon; otherwise the icon is capped at 40 high and
		// its button group is laid out again.
		if (rd.Item != "-")
		{
			script.m_Item.maxHeight = 40;
			script.m_Item.useMaxHeight = true;
			script.m_Item.m_UseAutoPixelPerfect = true;
			script.m_Item.TextureName = rd.Item;
			UIButtonsGroup group = script.m_Item.transform.parent.GetComponent<UIButtonsGroup>();
			if (group != null)
				group.repositionNow = true;
		}
		else
			script.m_Item.gameObject.SetActiveRecursively(false);
	}


}
