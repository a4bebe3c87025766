/*
 * Holds a timed request: a packet and callback with the given period and length. interval is fixed
 * at 2 and isDone starts false.
 */
using System;


internal class TimedRequest
{
	internal float period;
	internal float length;
	internal float interval;
	internal System.EventHandler callback;
	internal Packet packet;
	internal bool isDone;

	internal TimedRequest(float val, float len, System.EventHandler evnt, Packet pc)
	{
		period = val;
		length = len;
		interval = 2f;
		callback = evnt;
		packet = pc;
		isDone = false;
		return;
	}
}
