using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point of the dragon's flight; at a landing point, the animations the dragon plays there.
/// </summary>
public class FlyPointHandler : MonoBehaviour
{
	[SerializeField]
	internal List<FlyPointAnimData> m_Anim = new List<FlyPointAnimData>();
}
