using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The icons of the boosts and magic potions working on the hero, and of the magic potions the
/// open screen is about to apply (it fills them in when asked through m_UpdateBoost).
/// </summary>
public class BoostPanelHandler : MonoBehaviour
{
	internal static EventHandler m_UpdateBoost;

	[SerializeField]
	private UISprite[] m_Icons = new UISprite[0];

	private void Start()
	{
		ReloadMagic();
	}

	private void AddMagic()
	{
		ReloadMagic();
	}

	internal void ReloadMagic()
	{
		List<string> keys = new List<string>();
		foreach (Item item in World.GetCharacter().GetInventory().GetItemsWithStats())
		{
			keys.Add(item.Key);
		}
		MagicItemStore pending = new MagicItemStore();
		if (m_UpdateBoost != null)
		{
			m_UpdateBoost(pending, null);
		}
		foreach (ValueItem magic in pending.m_Magic.Values)
		{
			if (magic.m_item != null && !keys.Contains(magic.m_item.Key))
			{
				keys.Add(magic.m_item.Key);
			}
		}
		// Each icon sits on its button: a button past the last key is hidden, as HeroHandler leaves them.
		for (int i = 0; i < m_Icons.Length; i++)
		{
			m_Icons[i].transform.parent.gameObject.SetActiveRecursively(i < keys.Count);
			if (i < keys.Count)
			{
				m_Icons[i].spriteName = World.ResolveImageKey(keys[i], true);
			}
		}
	}
}
