using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Map of the tower-defence mini-game: the bomb chosen for the tower's gun, what the gun has used,
/// and the bombs in flight until they explode.
/// </summary>
public class TowerDefHandler : MonoBehaviour
{
	public int m_CurrSelectedBomb = 0;
	internal ActionCounters battleStats = new ActionCounters();

	private List<BombHandler> m_Shots = new List<BombHandler>();

	internal void addShoot(BombHandler bomb)
	{
		m_Shots.Add(bomb);
		bomb.m_OnDestroy += new EventHandler(OnShotDone);
	}

	private void OnShotDone(object sender, EventArgs e)
	{
		m_Shots.Remove((BombHandler)sender);
	}

	private void OnDestroy()
	{
		foreach (BombHandler bomb in m_Shots)
		{
			Destroy(bomb.gameObject);
		}
	}
}
