/*
 * Flies a particle shot toward a target once m_IsUpdate is set, moving 500 units per second in
 * local space and shrinking its particles as z grows. On arrival it hands its smoke trail to
 * target_parent, stops the trail emitting, sends OnHit with the trail to the target and destroys
 * itself; OnDestroy raises Destroyed.
 */
using System;
using UnityEngine;

public class DragonShot : MonoBehaviour
{
	[SerializeField] private Transform m_SmokeTrail;
	[SerializeField] private float m_Speed = 100f;
	[SerializeField] private float m_MaxSize = 1.0f;
	[SerializeField] private float m_MinSize = 0.001f;

    private Transform target;
    private ParticleEmitter particelEmetter;
	internal EventHandler Destroyed;
	internal DragonHitData hitInfo;
    
	private float m_EndSize;
	private float m_StartSize;
	public bool m_IsUpdate = false;
	private Transform target_parent;

	void OnDestroy()
	{
		if (Destroyed != null)
			Destroyed.Invoke(this, null);
	}

    internal void Launch(Transform position, Transform parent)
    {
		target_parent = parent;
		target = position;
		m_EndSize = 0.001f;
		m_StartSize = 0.5f;
    }

	void Start()
	{
		particelEmetter = GetComponent<ParticleEmitter>();
		particelEmetter.emit = true;
	}

	void Update()
	{
		if (!m_IsUpdate)
			return;

        // z 0 gives size 0.5 and z 500 about 0.25; Lerp clamps, so from z 1000 on the size stays
        // 0.001.
        float a = Mathf.Lerp(m_StartSize, m_EndSize, transform.localPosition.z / 1000.0f);
        particelEmetter.maxSize = a;
        particelEmetter.minSize = a;

		if (transform == null || target == null)
		{
			DestroyImmediate(gameObject);
			return;
		}

		Vector3 position = Vector3.MoveTowards(transform.localPosition, target.localPosition, Time.deltaTime * 500.0f);	
		// MoveTowards returns the same position only once the shot already sits on the target, so
		// arrival is handled the frame after reaching it.
		if (position == transform.localPosition)
		{
            ParticleEmitter particle = m_SmokeTrail.GetComponent<ParticleEmitter>();
			if (target_parent == null)
				target_parent = transform.parent;
			particle.transform.parent = target_parent;
            particle.emit = false;
            target.gameObject.SendMessage("OnHit", particle);
			
			Destroy(gameObject);
		}
		transform.localPosition = position;
	}
}
