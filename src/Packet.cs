/*
 * Base for outgoing server requests. Each packet collects parameters in a RequestForm and takes a
 * unique ID when it is built. Init must be called before sending so the packet gets its request
 * code and screen id. Subclasses supply the path through GetAddUrl and may override hooks such as
 * AddCRC, IsSendScreenId or GetHS. GetUrl joins the server URL, that path and, when a backup host
 * is set, the GetHS prefix with the host; SyncTimePacket skips both the code and the backup host.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

abstract class Packet 
{	
	internal const int MAX_QUERY = 3;
	internal string code;
	Dictionary<string, string> m_cmds;
	internal int counter;
	
	internal abstract string GetAddUrl();	
	protected string add_url;	
	protected RequestForm m_form;
	
	internal static EScreenID ScreenToSend;

	/// <summary>
	/// skip_timers is added only when debug logging and the timer-skip switch are both on.
	/// </summary>
	internal Packet()
	{
		code = string.Empty;
		m_cmds = new Dictionary<string, string>();
		m_form = new RequestForm();
		m_id = IdGenerator.GetID();
		
		if (World.UseDebugLog)
		{
			if (ServerHandler.SkipTimers)
			{
				m_form.AddParam("skip_timers", "1");
			}
		}
	}
	
	static int dragon_num_security = 0;

	long m_id;	
	internal bool IsCache ()
	{		
		return m_form.HasParam("cache");
	}
	
	internal virtual bool IsOwner()
	{
		return false;
	}
	
	internal virtual bool EventCallAllways()
	{
		return false;
	}
	
	internal string GetDbgInf()
	{
		return m_form.BuildQuery();
	}
	
	internal static void InitForm(RequestForm m_form, string last_up_time)
	{
		if (!World.UseResources)
		{
			m_form.AddParam("debug", "1");
		}
		
		m_form.AddParam("package_name", ServerHandler.GetPackageName());
		m_form.AddParam("client_version", ServerHandler.GetClientVersion());		
		if (last_up_time != null && last_up_time != string.Empty)
		{
			m_form.AddParam("lud", last_up_time);
		}
		
		m_form.AddParam("lng", Locale.GetCurrentLocaleShortDescription());
		m_form.AddParam("os", World.GetPlatformName());
		m_form.AddParam("device_ID", ServerHandler.GetDeviceId());
		string res = ScreenScaler.GetScreenType().ToString();
		m_form.AddParam("res", EScreenTypes.screen800x480.ToString());
		string market = World.GetMarket();

		if (market.Trim() != string.Empty)
		{
			m_form.AddParam("is_market", 1);
		}
	}
	
	internal void AddCache()
	{
		m_form.AddParam("cache", 0);
	}
	
	/// <summary>
	/// Records cmd the first time and returns false; later calls with the same cmd return true, so
	/// a caller can act just once per command.
	/// </summary>
	internal  bool UseEvent (string cmd)
	{
		if (m_cmds.ContainsKey(cmd))
		{
			return true;
		}		
		m_cmds.Add(cmd, cmd);
		return false;
	}
	
	internal virtual string GetModelName()
	{
		return string.Empty;
	}

	protected virtual bool IsSendScreenId()
	{
		return true;
	}
	
	internal virtual bool IsSendSpinner()
	{
		return true;
	}
	
	internal long GetID()
	{
		return m_id;
	}
	
	internal virtual string GetHS()
	{
		return "?hs=";
	}
	
	internal string GetURI()
	{
		string url = GetUrl();
		return url;
	}
	
	internal Dictionary<string, string> GetDataParamsWeb()
	{
		return m_form.GetDataParamsWeb();
	}

	internal NameValueCollection GetDataParams()
	{
		return m_form.GetDataParams();
	}
	
	protected virtual void AddCRC(string cw)
	{
	}
	
	/// <summary>
	/// Increments the server index, derives a request code from the path with a trailing '/' added
	/// if missing, sends it as cw, then passes it to AddCRC; for example, path "user/info" becomes
	/// "user/info/" before the code is requested.
	/// </summary>
	internal void Init()
	{
		if (!(this is SyncTimePacket))
		{
			int count = ServerHandler.GetServerIndex() + 1;
			ServerHandler.SetServerIndex(count);
			ServerHandler.SetServerIndex(count);
			
			string url = GetAddUrl();
			if (url.Length > 0 && url[url.Length - 1] != '/')
			{
				url += '/';
			}
			
			code = ServerHandler.GetRequestCode(url);		
			m_form.AddParam("cw", code);
			
			AddCRC(code);
		}
		
		if (World.UseDebugLog)
		{
			Debug.LogError("pppppppppppppp  ===========  " + this.GetType().ToString() + " " + code + " " + ServerHandler.GetServerIndex());
		}
		
		// A screen set in ScreenToSend wins; otherwise the number of the current effective screen
		// is sent.
		if (IsSendScreenId())
		{	
			string scr = string.Empty;
			if (ScreenToSend != default(EScreenID))
			{
				scr = ((int)ScreenToSend).ToString();
			}
			else
			{
				scr = ((int)World.GetEffectiveScreen()).ToString();
			}
			m_form.AddParam("sc_id", scr);
		}
	}
	
	internal string GetUrl()
	{
		// Example: with backupHost "b" and the default GetHS, path "p" gives serverUrl + "p?hs=b".
		if (string.IsNullOrEmpty(ServerHandler.backupHost) || (this is SyncTimePacket))
		{
			return ServerHandler.serverUrl + GetAddUrl();
		}		
		return ServerHandler.serverUrl + GetAddUrl() + GetHS() + ServerHandler.backupHost;
	}		
	
	internal WWWForm GetForm()
	{
		return m_form.GetWWWForm();
	}
}
