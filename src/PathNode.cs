/// <summary>
/// A named path point holding position, origin and target vectors.
/// </summary>
class PathNode
{
    internal UnityEngine.Vector3 pos;
    internal UnityEngine.Vector3 Origin;
    internal UnityEngine.Vector3 Target;
    internal string name;
    public PathNode()
    {
    }
}
