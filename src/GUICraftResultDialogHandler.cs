using UnityEngine;

/// <summary>
/// Shown when the forger has finished: the upgraded item with its name. Ok closes it.
/// </summary>
public class GUICraftResultDialogHandler : MonoBehaviour
{
	public UITexture icon;
	public UILabel labelName;

	internal void Init(Item item)
	{
		icon.TextureName = item.Key;
		labelName.text = item.TitleText;
		World.PlayFx("sfx_boil_success");
	}

	private void OnOkClick()
	{
		Destroy(gameObject);
	}

	private void OnGlobalEscapeClick()
	{
		Destroy(gameObject);
	}
}
