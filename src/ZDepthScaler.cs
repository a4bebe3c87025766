using UnityEngine;

/// <summary>
/// Runs in the editor as well, so the clamping below also moves objects while editing the scene.
/// </summary>
[ExecuteInEditMode]
class ZDepthScaler : MonoBehaviour
{
    //Scale styff
    [SerializeField] float FarScale = 1;
    [SerializeField] float NearScale = 1;
    /// <summary>
    /// Lower bound for local z; it defaults to 0.
    /// </summary>
    [SerializeField] float MinDistance;
    [SerializeField] float MaxDistance = 1000;
    /// <summary>
    /// Scale lost per unit of z, from NearScale at z = 0 to FarScale at MaxDistance. For example,
    /// NearScale 1, FarScale 0.5 and MaxDistance 1000 give 0.0005, so z = 500 gives a scale of 0.75.
    /// </summary>
    private float coeff = 1;
    Vector3 m_CurrScale = Vector3.one;
    [SerializeField] Transform m_Trans;

    [ExecuteInEditMode]
    void Start()
    {
        NearScale = transform.localScale.x;	// store scale when position zero
        // MaxDistance must be nonzero, or coeff becomes infinite.
        coeff = (NearScale - FarScale) / MaxDistance;	//calculate coefficient (NewScale) = (SrtScale) - Position.Z*Coeff
        // When no transform is assigned, the object tracks its own.
        if (m_Trans == null) m_Trans = transform;
    }

    [ExecuteInEditMode]
    void Update()
    {
        Vector3 ml_curPos = m_Trans.localPosition;
        // Past MaxDistance the z value is clamped and the scale is fixed to FarScale.
        if (ml_curPos.z > MaxDistance)
        {
            ml_curPos.z = MaxDistance;
            m_CurrScale.x = m_CurrScale.y = m_CurrScale.z = FarScale;
            transform.localScale = m_CurrScale;
            m_Trans.localPosition = ml_curPos;
        }
        else
        {
            // Below MinDistance the z value is clamped and the scale is fixed to NearScale.
            if (ml_curPos.z < MinDistance)
            {
                ml_curPos.z = MinDistance;
                m_CurrScale.x = m_CurrScale.y = m_CurrScale.z = NearScale;
                transform.localScale = m_CurrScale;
                m_Trans.localPosition = ml_curPos;
            }
            else
            {
                m_Trans.localPosition = ml_curPos;
				float l_k = ml_curPos.z*coeff;
				// The scale is uniform on all three axes, computed as NearScale minus z times coeff.
				m_Trans.localScale = Vector3.one * (NearScale - l_k);
            }
        }
    }
}
