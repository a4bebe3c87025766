/*
 * On start, clones the template under the scene object named "Table" and gives the clone the
 * template's local scale and position.
 */
using UnityEngine;

public class TableUpdateHandler : MonoBehaviour
{
	[SerializeField]
	private Transform m_TemplateGoldMine;

	private void Start()
	{
		Transform obj = (Transform)Object.Instantiate(m_TemplateGoldMine);
		GameObject gameObject = GameObject.Find("Table");
		obj.parent = gameObject.transform;
		obj.localScale = m_TemplateGoldMine.localScale;
		obj.localPosition = m_TemplateGoldMine.localPosition;
	}

	private void Update()
	{
	}

	private void OnClickBack()
	{
	}
}
