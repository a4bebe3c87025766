using UnityEngine;

/// <summary>
/// The border of the mineral field in the mine view.
/// </summary>
public class BorderMoveHandler : MonoBehaviour
{
}
