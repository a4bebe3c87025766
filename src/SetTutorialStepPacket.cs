/*
 * Sends tutorial progress to player/set_tutorial_step/. Several steps are first folded onto one
 * step of their group, and then the step is raised by one.
 */
using UnityEngine;

class SetTutorialStepPacket : Packet
{
	internal SetTutorialStepPacket(uint allstep)
	{
		if (World.UseDebugLog)
		{
			Debug.Log("------------------------- PacketTutorialStep " + allstep);
		}
		// The low byte is the step; the upper 24 bits are flags, which are ORed back in at the
		// end.
		uint step = allstep & 255u;
		uint flags = allstep & 4294967040u;
		if (step == 10u)
		{
			step = 6u;
		}
		if (step == 11u)
		{
			step = 6u;
		}
		if (step == 7u)
		{
			step = 6u;
		}
		if (step == 8u)
		{
			step = 6u;
		}
		if (step == 9u)
		{
			step = 6u;
		}
		if (step == 15u)
		{
			step = 14u;
		}
		if (step == 16u)
		{
			step = 14u;
		}
		if (step == 17u)
		{
			step = 14u;
		}
		if (step == 18u)
		{
			step = 14u;
		}
		if (step == 19u)
		{
			step = 14u;
		}
		if (step == 20u)
		{
			step = 14u;
		}
		if (step == 21u)
		{
			step = 22u;
		}
		if (step == 24u)
		{
			step = 25u;
		}
		if (step == 3u)
		{
			step = 2u;
		}
		if (step == 45u)
		{
			step = 44u;
		}
		if (step == 46u)
		{
			step = 44u;
		}
		if (step == 47u)
		{
			step = 44u;
		}
		if (step == 48u)
		{
			step = 49u;
		}
		// A low byte of 17 maps to 14 and is sent as flags | 15. A step that no rule matches, such
		// as 5, is sent as 6.
		step += 1u;
		step = flags | step;
		m_form.AddParam("step", step.ToString());
	}

	internal override string GetAddUrl()
	{
		return "player/set_tutorial_step/";
	}
}
