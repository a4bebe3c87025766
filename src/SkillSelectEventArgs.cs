/*
 * Event data naming a skill and a bUp flag, both set after construction.
 */
using System;
using UnityEngine;

class SkillSelectEventArgs : EventArgs
{
	public SkillID skillID;

	public bool bUp;

	public SkillSelectEventArgs()
	{
	}
}
