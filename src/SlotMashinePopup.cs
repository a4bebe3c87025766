using UnityEngine;

/// <summary>
/// A short text popup built in code over the widget it is added to (slot machine win lines, the
/// fight counter, boosts, items, the forge's shop buttons). The number given is how far above its
/// place it stands. It closes on the next "HideExPopup" broadcast, when tapped, or after a few
/// seconds.
/// </summary>
public class SlotMashinePopup : MonoBehaviour
{
	private const float lifeTime = 4f;
	private const float slotLineOffset = 40f;
	private float timeLeft = lifeTime;

	internal void Init(string text, float offset)
	{
		transform.localPosition += new Vector3(0f, offset, -10f);
		UILabel label = NGUITools.AddWidget<UILabel>(gameObject);
		label.font = World.GetFontComponent();
		label.color = Color.black;
		label.pivot = UIWidget.Pivot.Bottom;
		label.transform.localScale = new Vector3(18f, 18f, 1f);
		label.transform.localPosition = new Vector3(0f, 0f, -1f);
		label.text = text;
		UISlicedSprite background = NGUITools.AddWidget<UISlicedSprite>(gameObject);
		background.atlas = World.GetWindowsAtlas();
		background.spriteName = "white";
		background.pivot = UIWidget.Pivot.Bottom;
		background.depth = -1;
		Vector2 size = label.relativeSize * 18f;
		background.transform.localScale = new Vector3(size.x + 10f, size.y + 10f, 1f);
		background.transform.localPosition = new Vector3(0f, -5f, 0f);
		NGUITools.AddWidgetCollider(gameObject);
	}

	/// <summary>
	/// The text of a slot machine win line, by locale id.
	/// </summary>
	internal void SlotMashinePopupInit(int localeId)
	{
		Init(Locale.GetText(localeId), slotLineOffset);
	}

	private void Update()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			Destroy(gameObject);
		}
	}

	private void OnClick()
	{
		Destroy(gameObject);
	}

	private void HideExPopup()
	{
		Destroy(gameObject);
	}
}
