/*
 * Builds a purchase confirmation dialog. Init fills a UITable with a header and rows for bought
 * items, a header and rows for sold items, and a total label. Each entry is named with a
 * zero-padded index so that alphabetical order follows insertion order. Rows are copies of
 * item_template, and their thumbnails are scaled down in OnLoadTexture once the texture arrives.
 * Buttons and the Return key pass the stored parameters and the chosen button to the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransactionDlgHandler : MonoBehaviour
{
	[SerializeField]
	private UITable m_Table;

	[SerializeField]
	private UIFont font;

	[SerializeField]
	private Transform item_template;

	private UILabel m_BuyLabel;

	private UILabel m_SaleLabel;

	[SerializeField]
	private UILabel m_LabelSum;

	private ButtonResultHandler m_CallBackDialog;

	private object m_parametrs;

	private bool isCloued = true;

	internal static Vector3 ThumbnailBounds = new Vector3(50f, 50f, 1f);

	private void Start()
	{
		if (World.GetCharacter().InTutorial)
		{
			GetComponent<UIDisableObject>().SendMessage("DisableElements", true);
		}
	}

	private void Update()
	{
	}

	internal void Init(List<Item> buy, List<Item> sold, string sum, ButtonResultHandler dlg_rez, object parametrs)
	{
		m_parametrs = parametrs;
		isCloued = true;
		m_CallBackDialog = dlg_rez;
		m_LabelSum.gameObject.SetActiveRecursively(false);
		// The buy header is 002Item and its rows follow from 003Item. num then skips one, so with
		// two bought items the sale header is 005Item; with none it is 003Item.
		int num = 2;
		if (buy.Count > 0)
		{
			m_BuyLabel = NGUITools.AddWidget<UILabel>(m_Table.gameObject);
			m_BuyLabel.font = World.GetFontComponent();
			m_BuyLabel.name = num.ToString().PadLeft(3, '0') + "Item";
			m_BuyLabel.text = "\n" + Locale.GetText(878) + "\n";
			m_BuyLabel.gameObject.transform.localScale = new Vector3(18f, 18f, 1f);
			for (int i = 0; i < buy.Count; i++)
			{
				CreateGO(buy[i], ++num);
			}
		}
		num++;
		if (sold.Count > 0)
		{
			m_SaleLabel = NGUITools.AddWidget<UILabel>(m_Table.gameObject);
			m_SaleLabel.font = World.GetFontComponent();
			m_SaleLabel.name = num.ToString().PadLeft(3, '0') + "Item";
			m_SaleLabel.text = "\n" + Locale.GetText(879) + "\n";
			m_SaleLabel.gameObject.transform.localScale = new Vector3(18f, 18f, 1f);
			for (int j = 0; j < sold.Count; j++)
			{
				CreateGO(sold[j], ++num);
			}
		}
		// A null or blank sum is shown as 0.
		if (sum == null || sum.Trim() == string.Empty)
		{
			sum = "0";
		}
		m_LabelSum.gameObject.SetActiveRecursively(true);
		m_LabelSum.text = "\n" + Locale.GetText(610) + "  " + sum + "\n";
		// The template is hidden after cloning so that only the copies appear in the table.
		item_template.gameObject.SetActiveRecursively(false);
		m_Table.repositionNow = true;
		m_Table.Reposition();
	}

	private void CreateGO(Item it, int index)
	{
		GameObject gameObject = (GameObject)Instantiate(item_template.gameObject);
		gameObject.name = index.ToString().PadLeft(3, '0') + "Item";
		gameObject.transform.parent = m_Table.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = item_template.transform.localPosition;
		// The template must have children named Label and Texture, because FindChild returns null
		// otherwise and GetComponent then throws.
		UILabel componentInChildren = gameObject.transform.FindChild("Label").GetComponent<UILabel>();
		UITexture componentInChildren2 = gameObject.transform.FindChild("Texture").GetComponent<UITexture>();
		m_Table.Reposition();
		componentInChildren2.m_UseAutoPixelPerfect = true;
		componentInChildren2.m_EventTextureLoad += OnLoadTexture;
		componentInChildren2.TextureName = it.TextureName;
		componentInChildren.text = string.Concat("[feb7b5]", it.TitleText, "[-]");
	}

	private void AddChild(Transform parent, Transform child)
	{
		child.parent = parent;
		child.localScale = Vector3.one;
		child.localPosition = parent.localPosition;
	}

	private void OnDestroy()
	{
	}

	private void OnClickDlgBtn(EButton btn)
	{
		if (m_CallBackDialog != null)
			m_CallBackDialog(m_parametrs, btn);
		// The dialog destroys itself after any button, whether or not a callback is set.
		Destroy(gameObject);
	}

	private void OnGlobalKeyClick(KeyCode key)
	{
		// Return answers Yes but, unlike a button click, leaves the dialog open.
		if (key == KeyCode.Return && m_CallBackDialog != null)
		{
			m_CallBackDialog(m_parametrs, EButton.Yes);
		}
	}

	private void OnLoadTexture(object sender, System.EventArgs e)
	{
		((UITexture)sender).m_EventTextureLoad -= OnLoadTexture;
		((UITexture)sender).m_UseAutoPixelPerfect = false;
		Vector2 vector = new Vector2();
		vector.x = ((UITexture)sender).material.mainTexture.width;
		vector.y = ((UITexture)sender).material.mainTexture.height;
		// Fits the texture within 60x60, which is 1.2 times the 50x50 bounds, using the smaller
		// ratio to keep the aspect. A 120x60 texture gives ratios 0.5 and 1, so the scale is
		// multiplied by 0.5.
		Vector3 vector2 = ThumbnailBounds * 1.2f;
		Vector2 vector3 = Vector2.one;
		if (vector.x > vector2.x)
		{
			vector3.x = vector2.x / vector.x;
		}
		if (vector.y > vector2.y)
		{
			vector3.y = vector2.y / vector.y;
		}
		((UITexture)sender).transform.localScale = ((UITexture)sender).transform.localScale * ((vector3.y < vector3.x) ? vector3.y : vector3.x);
	}
}
