/*
 * Reports client errors to the server, once per message text while that text is remembered.
 * Creating an ErrorReporter sends its own message and stack trace; other code can call
 * SentFormattedMSG directly. Each new report drops remembered texts older than 600 seconds,
 * records itself, and queues a ClientErrorLogPacket whose text joins client version, OS, user id,
 * player name, device id, screen, message and trace with '#'.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ErrorReporter : Exception
{
	private const float time = 600f;

	private static Dictionary<string, float> sentMessages;

	/// <summary>
	/// The exception has not been thrown yet, so StackTrace may be null here; SentFormattedMSG
	/// accepts a null or empty trace.
	/// </summary>
	public ErrorReporter(string msg) : base(msg)
	{
		ErrorReporter.SentFormattedMSG(msg, this.StackTrace);
	}

	static ErrorReporter()
	{
		ErrorReporter.sentMessages = new Dictionary<string, float>();
	}

	public static void SentFormattedMSG(string msg, string trace)
	{
		// A remembered text returns at once, even past 600 seconds, since old entries are only
		// pruned below when a different text arrives.
		if (ErrorReporter.sentMessages.ContainsKey(msg))
		{
			return;
		}
		Dictionary<string, float> dictionary = new Dictionary<string, float>();
		foreach (KeyValuePair<string, float> keyValuePair in ErrorReporter.sentMessages)
		{
			if (Time.time - keyValuePair.Value <= 600f)
			{
				dictionary.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}
		ErrorReporter.sentMessages = null;
		ErrorReporter.sentMessages = dictionary;
		ErrorReporter.sentMessages.Add(msg, Time.time);
		string text = string.Empty;
		string text2 = "<<null>>";
		if (World.Instance != null && World.Instance.Character != null)
		{
			text = World.Instance.Character.m_UserID;
			text2 = World.Instance.Character.GetPlayerName();
		}
		EScreenID eScreenID = EScreenID.invalid;
		if (World.GetCurrentScreenBase() != null)
		{
			eScreenID = World.GetCurrentScreenBase().ScreenID;
		}
		if (!string.IsNullOrEmpty(trace))
		{
			trace = trace.Replace(" at ", "\n at ");
		}
		string m_Url = string.Concat(new object[]
		{
			ServerHandler.clientVersion,
			"#",
			SystemInfo.operatingSystem,
			"#",
			text,
			"#",
			text2,
			"#",
			ServerHandler.GetDeviceId(),
			"#",
			eScreenID,
			"#",
			msg,
			"#",
			trace
		});
		Packet packet = new ClientErrorLogPacket(m_Url);
		ServerHandler.QueuePacketWithCallback(packet, null);
	}
}
