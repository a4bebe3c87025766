/// <summary>
/// Serializable pair linking a UI sprite with an EBoneType value.
/// </summary>
[System.Serializable]
public class CharBody
{
	public UISprite sprite;
	public EBoneType boneType;
}
