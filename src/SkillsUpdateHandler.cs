using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skills page of the hero screen: each "+" raises a skill by one level for the gold that
/// level costs; the raises stay on the page until Save sends them (UpdateSkillsPacket) or they
/// are dropped.
/// </summary>
public class SkillsUpdateHandler : MonoBehaviour
{
	/// <summary>
	/// Told when a skill button is pressed (the tutorial waits for it).
	/// </summary>
	internal static EventHandler OnSkillButton;

	[SerializeField]
	private UILabel[] m_Values = new UILabel[0];
	[SerializeField]
	private UIButtonColored[] m_PlusButtons = new UIButtonColored[0];
	[SerializeField]
	private UILabel m_Cost;
	[SerializeField]
	private UIButtonColored m_SaveButton;

	private Dictionary<SkillID, int> m_Added = new Dictionary<SkillID, int>();
	private int m_PendingCost;
	private ButtonResultHandler m_OnDiscard;
	private EventHandler m_OnSaved;

	private void Start()
	{
		CheckEnableBtns();
	}

	internal bool IsChangedSaveLoadState()
	{
		return m_Added.Count > 0;
	}

	/// <summary>
	/// With raises not saved, asks whether to save them and returns true: Yes saves them and
	/// calls onSaved when the server has them, No drops them; either then calls onDiscard with
	/// the button. Without changes it returns false at once.
	/// </summary>
	internal bool AppendError(ButtonResultHandler onDiscard, EventHandler onSaved)
	{
		if (!IsChangedSaveLoadState())
		{
			return false;
		}
		m_OnDiscard = onDiscard;
		m_OnSaved = onSaved;
		WrapWndParams wnd = Dlg.GetWndParams(20, new ButtonResultHandler(OnSaveDialogResult));
		wnd.Buttons = new ArrayList { EButton.Yes, EButton.No };
		Dlg.ShowDialogWindowNGUI(wnd);
		return true;
	}

	private bool OnSaveDialogResult(object sender, EButton bt)
	{
		if (bt == EButton.Yes)
		{
			Save(m_OnSaved);
		}
		else
		{
			Discard();
		}
		if (m_OnDiscard != null)
		{
			m_OnDiscard(this, bt);
		}
		return true;
	}

	/// <summary>
	/// A plus button raises the skill it stands for, if the gold reaches.
	/// </summary>
	private void OnSkillClick(GameObject button)
	{
		if (OnSkillButton != null)
		{
			OnSkillButton(this, null);
		}
		for (int i = 0; i < m_PlusButtons.Length; i++)
		{
			if (m_PlusButtons[i].gameObject != button)
			{
				continue;
			}
			SkillID id = (SkillID)(i + 1);
			int cost = GetNextCost(id);
			if (m_PendingCost + cost > World.GetCharacter().GetGold())
			{
				return;
			}
			m_PendingCost += cost;
			m_Added[id] = GetAdded(id) + 1;
			CheckEnableBtns();
			return;
		}
	}

	private void OnSaveClick()
	{
		Save(null);
	}

	private void Save(EventHandler onSaved)
	{
		if (!IsChangedSaveLoadState())
		{
			return;
		}
		Packet packet = new UpdateSkillsPacket(new Dictionary<SkillID, int>(m_Added));
		Discard();
		ServerHandler.QueuePacketWithCallback(packet, delegate(object sender, EventArgs e)
		{
			// The page shows the saved levels once the server has them (it may be gone by then).
			if (this != null)
			{
				CheckEnableBtns();
			}
			if (onSaved != null)
			{
				onSaved(sender, e);
			}
		});
	}

	private void Discard()
	{
		m_Added.Clear();
		m_PendingCost = 0;
		CheckEnableBtns();
	}

	private int GetAdded(SkillID id)
	{
		return m_Added.ContainsKey(id) ? m_Added[id] : 0;
	}

	/// <summary>
	/// Gold for the level above the skill with its raises.
	/// </summary>
	private int GetNextCost(SkillID id)
	{
		CharacterInfo hero = World.GetCharacter();
		return hero.GetSkillWithLevel(id, hero.GetSkill(id) + GetAdded(id) + 1);
	}

	/// <summary>
	/// Shows the skills with their raises and the gold they cost; a plus button works while the
	/// gold reaches its next level, Save while there is something to save.
	/// </summary>
	private void CheckEnableBtns()
	{
		CharacterInfo hero = World.GetCharacter();
		for (int i = 0; i < m_Values.Length; i++)
		{
			SkillID id = (SkillID)(i + 1);
			m_Values[i].text = (hero.GetSkill(id) + GetAdded(id)).ToString();
		}
		for (int i = 0; i < m_PlusButtons.Length; i++)
		{
			m_PlusButtons[i].IsEnable = m_PendingCost + GetNextCost((SkillID)(i + 1)) <= hero.GetGold();
		}
		m_Cost.text = m_PendingCost.ToString();
		m_SaveButton.IsEnable = IsChangedSaveLoadState();
	}
}
