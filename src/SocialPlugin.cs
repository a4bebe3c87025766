using UnityEngine;

/// <summary>
/// Sign-in with a social network through the game's Android plugin; the network's page answers
/// through World.OnRedirectUrl.
/// </summary>
class SocialPlugin
{
	internal enum SocialOuthType
	{
		odnoclassniki
	}

	/// <summary>
	/// The network last signed in with, null before the first sign-in.
	/// </summary>
	internal static SocialPlugin currentSocial;

	private SocialOuthType m_Type;

	private SocialPlugin(SocialOuthType type)
	{
		m_Type = type;
	}

	internal static void Login(SocialOuthType type)
	{
		currentSocial = new SocialPlugin(type);
		currentSocial.Login();
	}

	internal void Login()
	{
		using (AndroidJavaClass plugin = new AndroidJavaClass(NotificationPlugin.NotificationPakadgeName))
		{
			plugin.CallStatic("socialLogin", m_Type.ToString());
		}
	}

	internal void OnRedirectUrl(string url)
	{
		using (AndroidJavaClass plugin = new AndroidJavaClass(NotificationPlugin.NotificationPakadgeName))
		{
			plugin.CallStatic("socialRedirect", m_Type.ToString(), url);
		}
	}
}
