/*
 * Keeps a countdown for each ETimer as a TimedRequest and reports when it ends. SetTimer starts,
 * replaces or removes a countdown and toggles World's timer flag. Tick lowers every entry by one
 * second and hands expired ones to World.ActionQueue and to the handlers added through
 * AddFinishedHandler. The query methods read remaining and total time from the same dictionary,
 * and CheckTimerBlocking uses the remaining times to refuse an action while another activity timer
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal class TimerManager
{
	private Dictionary<ETimer, TimedRequest> m_Timers;
	private float m_prevTowerTimerValue;
	/// <summary>
	/// Static, so finished-timer handlers are shared by all TimerManager instances.
	/// </summary>
	private static TimerCallback m_SetTimerCallBack;
	private static TimerCallback HandlerTimerDown;
	private StringCallback HandlerTimerEnd;
	
	public TimerManager()
	{
		this.m_Timers = new Dictionary<ETimer, TimedRequest>();
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal static void AddFinishedHandler(TimerCallback value)
	{
		TimerManager.m_SetTimerCallBack += value;
	}
	
	/// <summary>
	/// Locks this instance, the same lock that Tick holds.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddTickHandler(StringCallback value)
	{
		this.HandlerTimerEnd += value;
	}
	
	internal bool IsTimerRunning(ETimer timer)
	{
		return this.GetRemainingTime(timer) > 0f;
	}
	
	internal List<ETimer> GetActiveTimers()
	{
		List<ETimer> result = new List<ETimer>();
		foreach (KeyValuePair<ETimer, TimedRequest> item in this.m_Timers)
		{
			result.Add(item.Key);
		}
		return result;
	}
	
	internal bool CheckTimerBlocking(ETimer timer, bool saveprev)
	{
		return this.CheckTimerBlocking(timer, saveprev, true);
	}
	
	internal bool CheckTimerBlocking(ETimer timer, bool saveprev, bool withGoToScreen)
	{
		// A fresh ScreenState is passed only when saveprev is set; otherwise the target screens
		// get null.
		ScreenState screenState = (!saveprev) ? null : new ScreenState();
		// Checks the ETimer values 0 to 2, skipping the timer asked about. The first one still
		// running sends the player to its screen when withGoToScreen is set, shows a tooltip
		// naming it and the requested timer, and blocks with false.
		for (int i = 0; i < 3; i++)
		{
			ETimer etimer = (ETimer)i;
			if (etimer != timer && this.GetRemainingTime(etimer) > 0f)
			{
				switch (etimer)
				{
				case ETimer.guard_timer:
					if (withGoToScreen)
					{
						World.GoToScreenWithData(EScreenID.guard, screenState);
					}
					World.ShowTimerTooltip(ETimer.guard_timer, timer);
					return false;
				case ETimer.quest_timer:
					if (withGoToScreen)
					{
						World.GoToScreenWithData(EScreenID.quest, screenState);
					}
					World.ShowTimerTooltip(ETimer.quest_timer, timer);
					return false;
				case ETimer.shrooms_cave_timer:
					if (withGoToScreen)
					{
						World.GoToScreenWithData(EScreenID.shroomsmine, screenState);
					}
					World.ShowTimerTooltip(ETimer.shrooms_cave_timer, timer);
					return false;
				}
			}
		}
		// None of those other timers is running, so the action may go ahead.
		return true;
	}
	
	internal string FormatTime(float m_TimerVal)
	{
		if (m_TimerVal > 0f)
		{
			// Rounds up to whole seconds, e.g. 61.2 becomes 62 and prints "00:01:02"; zero or
			// below prints "--:--".
			return new TimeSpan(0, 0, Mathf.CeilToInt(m_TimerVal)).ToString();
		}
		return "--:--";
	}
	
	internal Packet CreateTimerPacket(ETimer timer)
	{
		switch (timer)
		{
		case ETimer.shrooms_cave_timer:
			return new BlankPacket();
		case ETimer.guard_timer:
			return new BlankPacket();
		case ETimer.quest_timer:
			return new BlankPacket();
		case ETimer.fight_timer:
			return new BlankPacket();
		case ETimer.slot_timer:
			return new BlankPacket();
		case ETimer.dragon_timer:
			return new DragonIndexPacket();
		}
		// Any other timer gets no packet, and Tick then queues nothing for it.
		return null;
	}
	
	internal void SetTimer(ETimer tm, float val, float len, EventHandler evnt)
	{
		if (!World.GetTimerEnabled() && val != 0f)
		{
			World.SetTimerEnabled(true);
		}
		// Both non-zero branches store a new TimedRequest, adding or replacing, so a running
		// countdown restarts from val.
		if (!this.m_Timers.ContainsKey(tm) && val != 0f)
		{
			TimedRequest request = new TimedRequest(val, len, evnt, this.CreateTimerPacket(tm));
			this.m_Timers.Add(tm, request);
		}
		else if (val != 0f)
		{
			TimedRequest request2 = new TimedRequest(val, len, evnt, this.CreateTimerPacket(tm));
			this.m_Timers[tm] = request2;
		}
		else
		{
			// A val of 0 removes the timer; removing a quest timer that is present also queues a
			// BlankPacket.
			if (tm == ETimer.quest_timer && this.m_Timers.ContainsKey(tm))
			{
				ServerHandler.QueuePacket(new BlankPacket());
			}
			if (World.UseDebugLog && this.m_Timers.ContainsKey(tm))
			{
				Debug.LogWarning("REMOVE TIMER " + tm);
			}
			this.m_Timers.Remove(tm);
		}
		// With no timers left, the global flag goes off and the tick handlers receive "--:--".
		if (this.m_Timers.Count == 0)
		{
			World.SetTimerEnabled(false);
		}
		if (this.m_Timers.Count == 0 && this.HandlerTimerEnd != null)
		{
			this.HandlerTimerEnd(this.FormatTime(0f));
		}
	}
	
	internal void RemoveTimer(ETimer tm)
	{
		if (this.m_Timers.ContainsKey(tm))
		{
			this.m_Timers.Remove(tm);
		}
	}
	
	internal float GetRemainingTime(ETimer tm)
	{
		if (this.m_Timers.ContainsKey(tm))
		{
			// period is the remaining seconds, which Tick lowers; a missing timer reads as 0.
			return this.m_Timers[tm].period;
		}
		return 0f;
	}
	
	internal string GetRemainingTimeText(ETimer tm)
	{
		if (this.m_Timers.ContainsKey(tm))
		{
			return new TimeSpan(0, 0, Mathf.CeilToInt(this.m_Timers[tm].period)).ToString();
		}
		return "00:00";
	}

	internal float GetMaxTime(ETimer tm)
	{
		if (this.m_Timers.ContainsKey(tm))
		{
			// length is the total passed to SetTimer as len.
			return this.m_Timers[tm].length;
		}
		return 0f;
	}

	/// <summary>
	/// The time left of the running activity, with the precedence of CharacterInfo.GetTimerLabel:
	/// the shrooms cave over the guard over the quest, then the dragon.
	/// </summary>
	internal string GetActiveTimerText()
	{
		ETimer[] order = new ETimer[] { ETimer.shrooms_cave_timer, ETimer.guard_timer, ETimer.quest_timer, ETimer.dragon_timer };
		for (int i = 0; i < order.Length; i++)
		{
			if (this.IsTimerRunning(order[i]))
			{
				return this.FormatTime(this.GetRemainingTime(order[i]));
			}
		}
		return this.FormatTime(0f);
	}

	/// <summary>
	/// Called once a second from World's timer thread. An expired timer is removed and its packet
	/// goes to World.ActionQueue, which World.Update sends on the main thread with the callback.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void Tick()
	{
		// Expired keys are collected first and removed after the loop, because a dictionary can't
		// be changed while it is being enumerated.
		List<ETimer> expired = new List<ETimer>();
		foreach (KeyValuePair<ETimer, TimedRequest> item in this.m_Timers)
		{
			item.Value.period -= 1f;
			// isDone keeps an entry from being reported twice.
			if (item.Value.period <= 0f && !item.Value.isDone)
			{
				item.Value.isDone = true;
				expired.Add(item.Key);
			}
		}
		for (int i = 0; i < expired.Count; i++)
		{
			TimedRequest request = this.m_Timers[expired[i]];
			this.m_Timers.Remove(expired[i]);
			if (request.packet != null)
			{
				World.ActionQueue.Enqueue(request);
			}
			if (TimerManager.m_SetTimerCallBack != null)
			{
				TimerManager.m_SetTimerCallBack(expired[i]);
			}
		}
		// Turns World's timer off only when this tick emptied the dictionary.
		if (expired.Count > 0 && this.m_Timers.Count == 0)
		{
			World.SetTimerEnabled(false);
		}
	}
}
