using UnityEngine;

/// <summary>
/// A row of an upgrade table: one label per column and a background sprite that marks the
/// current level.
/// </summary>
public class UpTableItemHandler : MonoBehaviour
{
	[SerializeField] UILabel[] m_Columns = new UILabel[0];
	[SerializeField] UISprite m_Background;

	internal void Init(string[] columns, string spriteName)
	{
		for (int i = 0; i < m_Columns.Length; i++)
		{
			m_Columns[i].text = i < columns.Length ? columns[i] : string.Empty;
		}
		m_Background.spriteName = spriteName;
	}
}
