/*
 * Pairs a particle emitter with a time value that starts at 20.
 */
using UnityEngine;

internal class EmitterState
{
	public EmitterState()
	{
		this.time = 20f;
	}

	public float time;

	public ParticleEmitter m_pi;
}
