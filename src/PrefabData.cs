/// <summary>
/// Names a prefab, its parent prefab and its offset in that parent.
/// </summary>
[System.Serializable]
public class PrefabData
{
	public string parentPrefab;
	public string prefabName;
	public UnityEngine.Vector3 positionInParent = UnityEngine.Vector3.zero;
}
