using System;
using UnityEngine;

partial class TutorialProgress
{
	/// <summary>
	/// Low 8 bits hold the current step; upper bits are flags.
	/// </summary>
	private uint progress;

	internal TutorialProgress(uint curr)
	{
		if (World.UseDebugLog)
		{
			Debug.Log(string.Format("-------------TutorProgress 0х{0:X}", curr));
		}
		// Zero leaves progress at its default of 0.
		if (curr != 0u)
		{
			this.progress = curr;
			// Values without the top bit set are converted by MigrateLegacyProgress.
			if ((this.progress & 2147483648u) == 0u)
			{
				this.MigrateLegacyProgress();
			}
		}
	}

	internal uint Flags
	{
		get
		{
			return this.progress;
		}
	}

	internal void Reset(TutorialFlag prg)
	{
		this.progress = this.progress & ~(uint)prg;
	}

	internal void AddFlag(TutorialFlag prg)
	{
		this.progress = this.progress | (uint)prg;
	}

	internal uint SetStep(uint step)
	{
		// Keeps the flag bits and replaces the low byte; step above 255 also sets flag bits, e.g.
		// 0x100 turns on bit 8.
		uint flags = this.progress & 4294967040u;
		this.progress = flags | step;
		return this.progress;
	}

	internal bool IsFlagClear(TutorialFlag tp)
	{
		return (this.progress & (uint)tp) == 0u;
	}
}
