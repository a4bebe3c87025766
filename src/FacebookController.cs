/*
 * Wraps a Facebook plugin object for one GameObject. Start initializes it with the application ID,
 * registers this object's FacebookDelegate by name as the result receiver, and restores a saved
 * access token from PlayerPrefs. Login and Request start coroutines on the plugin and store a
 * click delegate. Each result string that later reaches FacebookDelegate is passed to the delegate
 * stored most recently. OnDestroy writes the token back to PlayerPrefs.
 */
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

public class FacebookController : MonoBehaviour {
	public static string FACEBOOK_APPLICATION_ID = "YOUR_FACEBOOK_APP_ID";
	public static string accessToken = string.Empty;
	public static string fb_id = string.Empty;
	public static long accessExpires = 0;
	Facebook _facebook;
	string data = string.Empty;
	ElementBase.ClickEventDelegate _del = null;
	void Start()
	{
		_facebook = Facebook.GetFacebook();
		_facebook.Initialize(FACEBOOK_APPLICATION_ID);
        // Results are routed by GameObject name and method-name string, so renaming
        // FacebookDelegate or the object stops results from arriving.
        _facebook.SetResultDelegate(gameObject.name, "FacebookDelegate");
		Load();
	}
	void Authorize()
	{
		string[] scope = { "publish_stream", "read_stream", "offline_access" };
		StartCoroutine(_facebook.Authorize(scope));		
	}
   public void OpenUrl(string url)
   {
	   // A missing plugin or a null or empty URL is rejected; the warning is logged only when
	   // World.UseDebugLog is set.
	   if (_facebook == null || url == null || url == string.Empty)
	   {
		   if (World.UseDebugLog)
			   Debug.LogWarning("OpenUrl ERROR = OpenUrl");
		   return;
	   }
	   
		if (World.UseDebugLog)
		Debug.LogWarning("OpenUrl = " + url);
				
		Dictionary<string, string> param = new Dictionary<string, string>();
		
		StartCoroutine(_facebook.Dialog(url, param));
   }
	void SaveToken()
	{
		var access_token = _facebook.accessToken;
		
		PlayerPrefs.SetString("access_token", access_token);
		PlayerPrefs.Save();
	}
	void OnDestroy()
	{
		if (_facebook != null)
		{
			var access_token = _facebook.accessToken;

			PlayerPrefs.SetString("access_token", access_token);
			PlayerPrefs.Save();
		}
	}
	void Load()
	{
		string access_token = PlayerPrefs.GetString("access_token");
		// The expiry is not read from PlayerPrefs; it is always reset to 0 while the token is
		// restored.
		long access_expires = 0;
		
		_facebook.accessToken = access_token;
		_facebook.accessExpires = access_expires;
	}
	public void FacebookDelegate(string result)
	{
		data = result;
		if (_del != null)
		{
			_del(null, new EventData(0, result, result, null));
		}
		if (World.UseDebugLog)
		Debug.Log(result);
	}
	

	public void Login(ElementBase.ClickEventDelegate _delegate)
	{
		// Request also overwrites this same field, so only the delegate from the most recent Login
		// or Request receives results.
		_del = _delegate;
		Authorize();
	}
	public void Login()
	{
		Authorize();
	}
	public void StartRequestFeed(string _message)
	{
		Dictionary<string, string> param = new Dictionary<string, string>() { 
			 {"message",_message}
				};
		StartCoroutine(_facebook.Request("me/feed", param, "POST"));
	}
	public void Request(ElementBase.ClickEventDelegate _delegate,string graphPath, Dictionary<string, string> param, string method)
	{
		_del = _delegate;
		StartCoroutine(_facebook.Request(graphPath, param, method));
	}

	public string GetAccessToken()
	{
		return _facebook.accessToken;
	}
}
