/*
 * Describes a particle: animation component, particle and instance names, position.
 */
using UnityEngine;

public class ParticleEvent
{
	public SpriteAnimationComponent component;
	
	public string particleName;
	public string InstanceName;
	
	public Vector3 position;
}
