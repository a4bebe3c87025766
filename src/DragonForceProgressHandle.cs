/*
 * Shows progress as a row of sprite segments laid out by a grid, lighting segments from the start
 * of the list as the ratio grows.
 */
using UnityEngine;
using System.Collections.Generic;
public class DragonForceProgressHandle : MonoBehaviour
{

	[SerializeField]
	private UISlicedSprite m_Template;

	[SerializeField]
	private UIGrid m_grid;

	/// <summary>
	/// The template plus 22 clones, 23 segments. Index 0 is the template, which keeps its own
	/// alpha, while the clones start transparent.
	/// </summary>
	List<UISlicedSprite> m_TargetSprite = new List<UISlicedSprite>();
	int MaxHit = 0;
	// Use this for initialization
	void Start()
	{
		m_TargetSprite.Add(m_Template);
		for (int i = 21; i >= 0; i--)
		{
			Transform n = (Transform)Transform.Instantiate(m_Template.transform);
			n.name = i.ToString().PadLeft(3, '0') + "_Item";
			n.parent = m_Template.transform.parent;
			n.localScale = m_Template.transform.localScale;
			UISlicedSprite tmpSprite = n.GetComponent<UISlicedSprite>();
			tmpSprite.color = new Vector4(tmpSprite.color.r, tmpSprite.color.g, tmpSprite.color.b, 0f);
			m_TargetSprite.Add(tmpSprite);
		}
		m_grid.repositionNow = true;
	}

	// Update is called once per frame
	void Update()
	{

	}
	internal void SetProgress(float curr, float max)
	{
		if (curr == 0)
		{
			foreach (UISlicedSprite item in m_TargetSprite)
				item.color = new Vector4(item.color.r, item.color.g, item.color.b, 0f);
			MaxHit = 0;
		}
		else
		{
			// The lit count is the truncated share of all segments: 5 of 10 gives 11 of 23. Only
			// segments between the old and new counts are repainted.
			int currLevel = (int)((float)m_TargetSprite.Count * (curr / max));
			if (currLevel > MaxHit)
			{
				for (int i = MaxHit; i < currLevel; i++)
				{
					UISlicedSprite tmpSender = m_TargetSprite[i];
					tmpSender.color = new Vector4(tmpSender.color.r, tmpSender.color.g, tmpSender.color.b, 1f);
				}
			}
			else if (currLevel < MaxHit)
			{
				// Clearing runs from MaxHit down to currLevel inclusive, skipping the index past
				// the end when MaxHit equals the count.
				for (int i = MaxHit; i >= currLevel; i--)
				{
					if (i >= m_TargetSprite.Count) continue;
					UISlicedSprite tmpSender = m_TargetSprite[i];
					tmpSender.color = new Vector4(tmpSender.color.r, tmpSender.color.g, tmpSender.color.b, 0f);
				}
			}
			MaxHit = currLevel;
		}
	}

}
