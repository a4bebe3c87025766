using UnityEngine;

/// <summary>
/// The game's Android plugin: push notifications, the referral that installed the game and mail
/// invites.
/// </summary>
class NotificationPlugin
{
	internal const string NotificationPakadgeName = "net.jalrizo.angryheroes.plugin.NotificationPlugin";

	/// <summary>
	/// The data of the notification the game was opened from, fields split by '^'; empty when none.
	/// </summary>
	internal static string GetActiveNotification()
	{
		return CallString("getActiveNotification");
	}

	internal static string GetReferral()
	{
		return CallString("getReferral");
	}

	internal static void ResetPluginStartWithInit()
	{
		using (AndroidJavaClass plugin = new AndroidJavaClass(NotificationPakadgeName))
		{
			plugin.CallStatic("resetPluginStartWithInit");
		}
	}

	internal static void SendInvite(string topic, string body)
	{
		using (AndroidJavaClass plugin = new AndroidJavaClass(NotificationPakadgeName))
		{
			plugin.CallStatic("sendInvite", topic, body);
		}
	}

	internal static void SetEnableNotification(bool enable)
	{
		SetEnableNotification(enable, false);
	}

	/// <summary>
	/// With now, notifications already scheduled are switched at once as well.
	/// </summary>
	internal static void SetEnableNotification(bool enable, bool now)
	{
		using (AndroidJavaClass plugin = new AndroidJavaClass(NotificationPakadgeName))
		{
			plugin.CallStatic("setEnableNotification", enable, now);
		}
	}

	private static string CallString(string method)
	{
		string value;
		using (AndroidJavaClass plugin = new AndroidJavaClass(NotificationPakadgeName))
		{
			value = plugin.CallStatic<string>(method);
		}
		return value == null ? string.Empty : value;
	}
}
