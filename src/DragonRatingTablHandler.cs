/*
 * Builds a boss-damage rating window. Init stores the rating data, item key and close callback,
 * copies the current player's reward and damage text, and fills the table with one cloned template
 * row per entry. Start then fills the current player's panel, replacing the reward text with a
 * money2_prizes value when the player's position has one. Both click handlers destroy the object,
 * and OnDestroy then invokes the callback given to Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DragonRatingTablHandler : MonoBehaviour
{
	[SerializeField] private Transform m_Template;
	[SerializeField] private UITable m_Table;
    [SerializeField] private UISprite m_AvaBG;
	[SerializeField] private UITexture m_Head;
	[SerializeField] private UILabel m_NameHero;
	[SerializeField] private UILabel m_Reward;
	[SerializeField] private UILabel m_Damage;
	[SerializeField] private Transform m_CurrUser;
	[SerializeField] private UITexture m_Item;

	/// <summary>
	/// Placeholders shown by Start when the player has no entry. Start shows an empty damage string
	/// as 0.
	/// </summary>
	private string reward = "-";
    private string damage = string.Empty;
	private bool has_rating = true;
	private DragonRatingData rd;
	private string item_key = string.Empty;
	private EventHandler close_eh;

	private void OnGlobalBackClick()
	{
		Destroy (gameObject);
	}

	void OnDestroy() {
		close_eh(null, null);
	}

    internal void Init(DragonRatingData rd, string item_key, EventHandler ev)
    {
		this.close_eh = ev;
		this.item_key = item_key;
		this.rd = rd;
		has_rating = rd.isReady;
		// Reward and damage come only from the player's own entry, looked up by user id. Otherwise
		// the defaults stay.
		if (has_rating && rd.MembersById.ContainsKey(World.GetCharacter().m_UserID_int))
		{
			reward = rd.MembersById[World.GetCharacter().m_UserID_int].Reward;
			damage = rd.MembersById[World.GetCharacter().m_UserID_int].Damage;
		}
		// Rows are built here, so rd and item_key must already be set.
		InitInformation ();
    }

	void Start()
	{
		m_Item.maxHeight = 40;
		m_Item.useMaxHeight = true;
		m_Item.m_UseAutoPixelPerfect = true;
		m_NameHero.text = World.GetCharacter().GetPlayerName();
		m_Reward.text = reward == string.Empty ? "-" : reward.ToString();
		m_Damage.text = damage == string.Empty ? "0" : damage.ToString();
		// Without ready data the whole current-player block is hidden and none of the lookups
		// below run.
		if (!has_rating)
			m_CurrUser.gameObject.SetActiveRecursively(false);
		else
		{
            m_Head.TextureName = World.GetCharacter().GetAvatarName();
			m_AvaBG.color = ColorManager.GetRaceColor(World.GetCharacter().CurrRace);
			if (rd.MembersById.ContainsKey(World.GetCharacter().m_UserID_int))
			{
				// The prize is picked by the player's place in the asm list. Place 0 also gets the
				// item and a plus sign; places past the end of the prize list keep the server reward
				// text.
				int index = rd.Members.IndexOf(rd.MembersById[World.GetCharacter().m_UserID_int]);
				if (rd.Members[0] == rd.MembersById[World.GetCharacter().m_UserID_int])
				{
					m_Item.gameObject.SetActiveRecursively(true);
					m_Item.TextureName = item_key;
					if (index < World.GetCharacter().ResourceStore.money2_prizes.Length)
						m_Reward.text = "+ " + World.GetCharacter().ResourceStore.money2_prizes[index].ToString() + " [i:i_shroo]";
				}
				else
				{
					m_Item.gameObject.SetActiveRecursively(false);
					if (index < World.GetCharacter().ResourceStore.money2_prizes.Length)
						m_Reward.text = World.GetCharacter().ResourceStore.money2_prizes[index].ToString() + " [i:i_shroo]";
				}
			} else {
				m_Item.gameObject.SetActiveRecursively(false);
				m_Reward.text = "-";
				// A player missing from the rating shows the damage value stored in ResourceStore.
				m_Damage.text = World.GetCharacter().ResourceStore.Damage.ToString();
			}
			// After the reward text changes, the parent button group is flagged to reposition.
			UIButtonsGroup group = m_Reward.transform.parent.GetComponent<UIButtonsGroup>();
			if (group != null)
				group.repositionNow = true;
		}
	}

	private void OnWhereIClick()
	{
		if (World.UseDebugLog)
			Debug.Log(" where click");
	}

	private void OnBackClick()
    {
		Destroy (gameObject);
    }


	private void InitItem(BossDamageEntry rd,int index)
    {
		GameObject _obj = (GameObject)Instantiate (m_Template.gameObject);
		// The rank is padded to three digits, giving names such as 001Item and 012Item, so the
		// names sort in rank order.
		_obj.name = index.ToString().PadLeft(3, '0') + "Item";
		_obj.transform.parent = m_Table.transform;
		_obj.transform.localScale = Vector3.one;
		_obj.transform.localPosition = m_Template.transform.localPosition;
		DragonRatingItemHandler script = _obj.GetComponent<DragonRatingItemHandler>();
		// The current player's row gets the c_gre sprite on all four sprites and also overwrites
		// the panel's reward label.
		if (rd.UserId == World.GetCharacter().m_UserID_int)
		{
			script.m_SP1.spriteName = script.m_SP4.spriteName = script.m_SP3.spriteName = script.m_SP2.spriteName = "c_gre";
			// index starts at 1, so the prize is read at index-1. With 3 prizes, ranks 1 to 3 get
			// one and rank 4 does not.
			if (World.GetCharacter().ResourceStore.money2_prizes.Length >= index)
				m_Reward.text = "+ " + World.GetCharacter().ResourceStore.money2_prizes[index-1].ToString() + " [i:i_shroo]";
		}
        
        script.m_Num.text = index.ToString();
		script.m_UserName.text = rd.UserName;
        script.m_Damage.text = rd.Damage == string.Empty ? "0" : rd.Damage;
        script.m_Reward.text = rd.Reward == string.Empty ? "-" : rd.Reward;
		// A configured prize replaces the server reward text. Only rank 1 gets the plus sign.
		if (World.GetCharacter().ResourceStore.money2_prizes.Length >= index)
			script.m_Reward.text = (index == 1 ? "+ " : string.Empty) + World.GetCharacter().ResourceStore.money2_prizes[index-1].ToString() + " [i:i_shroo]";
		
		// Only the first row shows the item icon, capped at 40 pixels high like the panel item in
		// Start.
		if (index == 1)
		{
			script.m_Item.maxHeight = 40;
			script.m_Item.useMaxHeight = true;
			script.m_Item.m_UseAutoPixelPerfect = true;
			script.m_Item.TextureName = item_key;
			UIButtonsGroup group = script.m_Item.transform.parent.GetComponent<UIButtonsGroup>();
			if (group != null)
				group.repositionNow = true;
		} else
			script.m_Item.gameObject.SetActiveRecursively(false);
    }

	private void InitInformation()
	{
		int i = 0;
		// The template is active only while cloning, so the copies start active, and it is hidden
		// again afterwards.
		m_Template.gameObject.SetActiveRecursively(true);
		// Rank follows the dictionary's enumeration order, with i counting from 1.
		foreach (KeyValuePair<int, BossDamageEntry> item in rd.MembersById)
		{
            InitItem(item.Value, ++i);
		}
		m_Template.gameObject.SetActiveRecursively(false);
		// The table is flagged to lay out again once all rows are added.
		m_Table.repositionNow = true;
	}
}
