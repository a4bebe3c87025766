/*
 * Turns a list of server event records into game events run by World's ProcessGameEvent coroutine.
 * Kinds 29, 31, 32, 33 and 34 each start their own coroutine at once; every other kind is gathered
 * into one summary event started after the loop, and then the handler is called with null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

internal class EventsDistributor : Action
{
	internal EventsDistributor(ArrayList ht_table, EventHandler e)
	{
		// A non-empty plugin result is split on '^'; when its first field is 7 or 8 the whole list
		// is skipped and the handler is not called.
		if (World.rezultfromplugin != string.Empty)
		{
			string[] array = World.rezultfromplugin.Split(new char[]
			{
				'^'
			});
			if (array[0] == "7" || array[0] == "8")
			{
				return;
			}
		}
		GameEvent summary = new GameEvent();
		summary.Kind = EKind.SUMMARY_EVENT;
		for (int i = 0; i < ht_table.Count; i++)
		{
			// Each entry must be a dictionary holding an event dictionary, or the cast throws;
			// events without a kind are ignored.
			Dictionary<string, object> dictionary = (Dictionary<string, object>)((Dictionary<string, object>)ht_table[i])["event"];
			if (dictionary.ContainsKey("kind"))
			{
				if (dictionary["kind"].ToString() == "29")
				{
					string text = string.Empty;
					if (dictionary.ContainsKey("time_left"))
					{
						// time_left is whole seconds added to the local time, e.g. 86400 gives
						// tomorrow's date as day.month.year.
						int num = (int)dictionary["time_left"];
						TimeSpan ts = new TimeSpan(0, 0, num);
						DateTime dateTime = DateTime.Now + ts;
						text = dateTime.ToString("dd.MM.yyy");
					}
					GameEvent dictionary2 = new GameEvent();
					dictionary2.Data.Add("time_left", text);
					dictionary2.Kind = EKind.MAIL_REQUIRED_CONFIRM;
					World.Instance.StartCoroutine("ProcessGameEvent", dictionary2);
				}
				else if (dictionary["kind"].ToString() == "31")
				{
					GameEvent dictionary3 = new GameEvent();
					dictionary3.Data = dictionary;
					dictionary3.Kind = EKind.YOU_INVITE;
					World.Instance.StartCoroutine("ProcessGameEvent", dictionary3);
				}
				else if (dictionary["kind"].ToString() == "32")
				{
					GameEvent dictionary4 = new GameEvent();
					dictionary4.Data = dictionary;
					dictionary4.Kind = EKind.YOU_HAVE_BEEN_INVITED;
					World.Instance.StartCoroutine("ProcessGameEvent", dictionary4);
				}
				else if (dictionary["kind"].ToString() == "33")
				{
					GameEvent dictionary5 = new GameEvent();
					dictionary5.Data = dictionary;
					dictionary5.Kind = EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS;
					World.Instance.StartCoroutine("ProcessGameEvent", dictionary5);
				}
				else if (dictionary["kind"].ToString() == "34")
				{
					GameEvent dictionary6 = new GameEvent();
					dictionary6.Data = dictionary;
					dictionary6.Kind = EKind.BONUS_FOR_REFERRAL_REGISTRATION;
					World.Instance.StartCoroutine("ProcessGameEvent", dictionary6);
				}
				else
				{
					string text2 = dictionary["kind"].ToString().Trim();
					// Kinds 3, 4, 11 and 15 are counted under key 3; the surrounding commas keep 1
					// from matching inside 11.
					if (",3,4,11,15,".Contains("," + text2 + ","))
					{
						text2 = "3";
					}
					// The first event of a key is kept as its dictionary; a second replaces it
					// with 2 and later ones add one, so three kind 4 events leave 3 under key 3.
					if (summary.Data.ContainsKey(text2))
					{
						if (summary.Data[text2].GetType() == typeof(int))
						{
							summary.Data[text2] = (int)summary.Data[text2] + 1;
						}
						else
						{
							summary.Data[text2] = 2;
						}
					}
					else
					{
						summary.Data.Add(text2, dictionary);
					}
				}
			}
		}
		World.Instance.StartCoroutine("ProcessGameEvent", summary);
		if (e != null)
		{
			e(null, null);
		}
	}

	private Dictionary<string, object> events;
}
