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

	/// <summary>
	/// A name that is no TutorialFlag (an empty key among them) has nothing recorded, so it counts
	/// as clear, that is, still to be shown.
	/// </summary>
	internal bool IsFlagClear(string name)
	{
		if (!Enum.IsDefined(typeof(TutorialFlag), name))
		{
			return true;
		}
		return this.IsFlagClear((TutorialFlag)Enum.Parse(typeof(TutorialFlag), name));
	}

	internal void AddFlag(string name)
	{
		if (Enum.IsDefined(typeof(TutorialFlag), name))
		{
			this.AddFlag((TutorialFlag)Enum.Parse(typeof(TutorialFlag), name));
		}
	}

	internal uint GetStep()
	{
		return this.progress & 255u;
	}

	/// <summary>
	/// An old value keeps its step in the low byte; its other bits are not flags of this system, so
	/// they are dropped and the top bit marks the new system.
	/// </summary>
	private void MigrateLegacyProgress()
	{
		this.progress = (uint)TutorialFlag.NEW_SYSTEM | (this.progress & 255u);
	}
}
