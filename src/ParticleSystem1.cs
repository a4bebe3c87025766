/*
 * Groups a named legacy emitter, animator and renderer with an initially empty item list.
 */
using System.Collections.Generic;

public class ParticleSystem1
{
	public string Name;
	
	public UnityEngine.ParticleEmitter particleEmitter;
	public UnityEngine.ParticleAnimator particleAnimator;
	public UnityEngine.ParticleRenderer particleRenderer;
	public List<ParticleItem>ParticleItems;
	
	public ParticleSystem1()
	{
		ParticleItems = new List<ParticleItem>();
	}
}
