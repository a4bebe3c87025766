/*
 * Draws a dotted flight preview. Launch stores the launch velocity, and every frame
 * CalkTrajectoryPath asks BombHandler.Trajectory for points starting from local zero and places
 * one sprite on each point. All the sprites turn red when a ray cast from this object along the
 * velocity hits anything tagged as a dragon body, head or tail.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrajectoryHandler : MonoBehaviour
{
	[SerializeField]
	private Transform m_GunDummy;

	private Vector3 m_LastTarget = Vector3.zero;

	[SerializeField]
	private UITexture[] m_Sprites;

	private Vector3 m_LastPosition = Vector3.zero;

	private Vector3 m_LastEnemyPos = Vector3.zero;

	private float collu_dist;

    void Start()
    {
        transform.localScale = Vector3.one;
        for (int i = 0; i < m_Sprites.Length; i++)
        {
            m_Sprites[i].transform.parent = transform;
            // Dots shrink along the path: the first is scaled 20, the second 10, and the third
            // about 6.7.
            m_Sprites[i].transform.localScale = Vector3.one * (20f / (float)(i + 1));
        }
    }

    void Update()
    {
        CalkTrajectoryPath();
    }

	internal void Launch(Vector3 pos0,Vector3 _V, Transform tr)
	{
		// The velocity is stored in m_LastPosition, and the path always starts from local zero.
		m_LastPosition = _V;
		m_LastEnemyPos = Vector3.zero;
		m_GunDummy = tr;
	}

	private void CalkTrajectoryPath()
	{
		List<Vector3> list = BombHandler.Trajectory(10, m_LastEnemyPos, m_LastPosition);
		Color color = Color.white;
		RaycastHit[] array = Physics.RaycastAll(new Ray(transform.position, m_LastPosition.normalized), 10000f);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].transform.gameObject.tag == "dragon_body" || array[i].transform.gameObject.tag == "dragon_head" || array[i].transform.gameObject.tag == "dragon_tail")
			{
				color = Color.red;
			}
		}
		// If the path returns fewer points than there are sprites, the extra sprites keep their
		// last positions.
		for (int j = 0; j < m_Sprites.Length && j < list.Count; j++)
		{
			if (m_Sprites[j] != null)
			{
				m_Sprites[j].transform.localPosition = list[j];
				m_Sprites[j].color = color;
			}
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < m_Sprites.Length; i++)
		{
			if (m_Sprites[i] != null)
			{
				Destroy(m_Sprites[i].gameObject);
			}
		}
	}
}
