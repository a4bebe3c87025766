using System;
using UnityEngine;

/// <summary>
/// One queued dragon animation: the clip, how long it plays and how it wraps, where the dragon
/// is, and the message (with its parameter) sent to the map when it starts, if the map faces
/// the way m_DragonRot says.
/// </summary>
[Serializable]
internal class FlyPointAnimData
{
	public EDragonAnim m_StateAnim = EDragonAnim.idle;
	public float m_Time;
	public WrapMode m_WrapAnim = WrapMode.Once;
	public Vector3 m_Position;
	public string m_Function = string.Empty;
	public string m_Parametr = string.Empty;
	public DragonMapHandler.CurrScaleState m_DragonRot;
}
