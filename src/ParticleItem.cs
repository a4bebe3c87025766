/*
 * Pairs a particle texture name with a shader name.
 */
using UnityEngine;

public class ParticleItem
{
	public string TextureName;	
	public string ShaderName;	
}
