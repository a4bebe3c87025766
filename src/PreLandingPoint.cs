/*
 * Links this object to a landing point and keeps a rotation flag.
 */
using UnityEngine;

class PreLandingPoint : MonoBehaviour
{   
    [SerializeField]
    internal FlyPointHandler m_LandingPoint;
	
	[SerializeField]
	bool RotationNorm = true;
}
