/*
 * Sends game packets to the server as HTTP POST requests and turns the JSON replies into queued
 * actions for the rest of the game. Callers add packets to HandlerQ through the static Queue
 * methods. The SendPacketQueue coroutine sends them one at a time through SendRequest, the web
 * client's completion handler puts each result into page_loaded, and MessageQueueClientEx passes
 * results to OnTransferResponsePlayer. Good replies go through JSONDecode and EventParser, which
 * build Action objects into the shared static messageQueue and pair them with the callback stored
 * per packet ID in bufferEvents, while failed sends are kept in resendPacket and either retried
 * through HandleA by PacketProc or answered with a dialog. Awake sets instance, the server URL,
 * the web client and page_loaded, and Start then creates messageQueue and starts the coroutines.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
 
using UnityEngine;

class ServerHandler : MonoBehaviour
{
	/// <summary>
	/// Holds the time built up while PacketProc holds back a resend; it is reset to zero before
	/// each resend from HandleA.
	/// </summary>
	private float time_breaker= 0.0f;
	private const float MAX_DELAY_PACKETS= 3.0f;
	
	internal static bool IsEnabled = true;
	
	internal GameConfig Config;

	/// <summary>
	/// Resend queue. RefreshFromSocket fills it, PacketProc drains it one item per delay, and it is
	/// cleared once a packet has failed more than three times.
	/// </summary>
	private static Queue<PendingRequest2> HandleA = new Queue<PendingRequest2>();
	
	public string MAIL = string.Empty;
	
	private static bool refresh_game_idle = false;
	private static int refresh_game_idle_time = 111;
	
	public bool m_SkipTimers = false;
	/// <summary>
	/// Static copy of m_SkipTimers, set in Awake.
	/// </summary>
	public static bool SkipTimers = false;
	

	private static bugreport.Bug requestCoder;
	/// <summary>
	/// Set in Awake. QueuePacket and QueuePacketWithCallback return without queuing while it is
	/// null.
	/// </summary>
	private static ServerHandler instance;

	internal static bool isOffline = false;
	
	internal static EReferer Referer;
	internal static string clientVersion = string.Empty;
	internal static string packageName = string.Empty;
	internal static string backupHost = string.Empty;
	internal static string serverUrl = string.Empty;
	private static int messageIndex = 0;
	/// <summary>
	/// Holds Action objects built from server replies. It is created in Start, so the event-queuing
	/// methods need Start to have run.
	/// </summary>
	private static Queue<Action> messageQueue;
	
	private WWW http_proc= null;// Our HTTPConnection with Server
	
	[SerializeField]
	private int m_IntervalUpdate= 120; // update user after amount of seconds


	/// <summary>
	/// Idle flag for ClientUpdate. SendRequest sets it to 0 on every send and ClientUpdate sets it
	/// to 1, so finding 1 at a tick means nothing was sent for a whole interval.
	/// </summary>
	private float messageTimer= 0;

	/// <summary>
	/// Gate for SendPacketQueue. It is set when a request leaves HandlerQ and cleared when
	/// SendRequest skips the packet or a successful response arrives, so only one queued request is
	/// in flight. During error handling it stays set, and HandlerQ waits until a resend succeeds.
	/// </summary>
	private bool IS_COMM_SEND_NOW = false;
	
	/*
	 * Crreate Packets Queue for Delay connection 
	 */
	private Queue<PendingRequest2> HandlerQ= new Queue<PendingRequest2>();
	private Queue<Packet> streamPackets;
	/// <summary>
	/// Callback per packet ID. SendRequest adds it, and JSONDecode or RefreshFromSocket removes it,
	/// so each callback is passed on once.
	/// </summary>
	private  Dictionary<long, EventHandler> bufferEvents = new Dictionary<long, EventHandler>(); // bufferEvents <id, event>
	

	/// <summary>
	/// Packet whose response is being decoded; JSONDecode and EventParser read its ID, model names
	/// and flags.
	/// </summary>
	private Packet _lastPacket;

	/// <summary>
	/// Packet from the last failed upload. Any successful response clears it, and so does
	/// OnMaxConnectionConfirm.
	/// </summary>
	private static Packet resendPacket = null;

	private WebClientEx http_client;


	/// <summary>
	/// Finished upload results waiting for MessageQueueClientEx; OnQueueDone fills it.
	/// </summary>
	private static Queue<UploadResultHolder> page_loaded = null;
	
	private bool recv_end;
	
	internal static int GetServerIndex()
	{
		return messageIndex;
	}
	
	internal static void SetServerIndex(int value)
	{
		messageIndex = value;
	}
	
	private static int MaxResendCount
	{
		get { return 3; }
	}
	
	/// <summary>
	/// Posts one packet asynchronously and records its callback. BlankPacket is skipped while
	/// resources load, for a temp user or when offline, and SyncTimePacket is skipped when offline;
	/// either skip clears IS_COMM_SEND_NOW so SendPacketQueue moves on. The packet is passed as the
	/// upload's user state, which OnTransferResponsePlayer reads back to match the result to its
	/// packet.
	/// </summary>
	internal void SendRequest(PendingRequest2 pw)
	{
		if (pw.Packet.GetType() == typeof(BlankPacket))
		{
			if (ResourceHandler.IsLoading || World.IsTempUser() || isOffline)
			{
				IS_COMM_SEND_NOW = false;
				return;
			}
		}
		else if (pw.Packet.GetType() == typeof(SyncTimePacket) && isOffline)
		{
			IS_COMM_SEND_NOW = false;
			return;
		}
		// Flag is false for resends from RefreshFromSocket, so a resent packet is not initialised
		// a second time.
		if (pw.Flag)
		{
			pw.Packet.Init();
		}
		
		if (pw.Packet.IsCache() || pw.Packet.IsSendSpinner())
		{
			SpinnerStart();
		}
		
		PacketRequest qd= new PacketRequest();
		qd._data = pw.Packet.GetDataParams();
		qd.packet = pw.Packet;
		qd.m_uri = new Uri(pw.Packet.GetURI());
		
		// Marks activity for ClientUpdate's idle check.
		messageTimer = 0;
		http_client.UploadValuesAsync(qd.m_uri, "POST", qd._data, qd.packet);
		
		// If an entry for this ID already exists, it is kept and the new callback is dropped.
		// RefreshFromSocket removes the entry first and passes it back through pw.Callback, so a
		// resend registers the same callback again.
		if (!bufferEvents.ContainsKey(pw.Packet.GetID()))
			bufferEvents.Add(pw.Packet.GetID(), pw.Callback);
	}
	
	/// <summary>
	/// Adds a request to HandlerQ. BlankPackets are refused while resources load or for a temp
	/// user, and at most one BlankPacket waits in the queue at a time; every other packet calls
	/// SpinnerStopForce first.
	/// </summary>
	internal void EnqueuePacket(PendingRequest2 pw)
	{
		if (pw.Packet.GetType() == typeof(BlankPacket))
		{
			if (ResourceHandler.IsLoading || World.IsTempUser())
				return;
		}
		else
		{
			SpinnerStopForce();
		}

		if (pw.Packet is BlankPacket)
		{
			foreach (PendingRequest2 pwr in HandlerQ)
			{
				if (pwr.Packet is BlankPacket)
				{
					return;
				}
			}
		}

		HandlerQ.Enqueue(pw);
	}
	
	/// <summary>
	/// Replaces the web client. The old client is cancelled, unhooked from OnQueueDone and disposed
	/// before the new one is hooked, so a discarded client stops adding results to page_loaded.
	/// </summary>
	private void BuildWebClient()
	{
		if (http_client != null)
		{
			http_client.CancelAsync();
			http_client.UploadValuesCompleted -= OnQueueDone;
			http_client.Dispose();
			http_client = null;
		}
		http_client = new WebClientEx();
		http_client.UploadValuesCompleted += OnQueueDone;
	}

	internal static string GetDefaultToken()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// Queues a packet with no callback; the packet is initialised before sending.
	/// </summary>
	internal static void QueuePacket(Packet pc)
	{
		if (instance == null) return;
		PendingRequest2 pw = new PendingRequest2();
		pw.Packet = pc;
		pw.Callback = null;
		pw.Flag = true;
		instance.EnqueuePacket(pw);
	}
	internal static void QueuePacketWithCallback(Packet pc,EventHandler evnt)
	{
		if (instance == null) return;
		PendingRequest2 pw = new PendingRequest2();
		pw.Packet = pc;
		pw.Callback = evnt;
		pw.Flag = true;
		instance.EnqueuePacket(pw);
	}
	
	/// <summary>
	/// Like QueuePacketWithCallback, except that use_init decides whether SendRequest calls Init on
	/// the packet.
	/// </summary>
	internal static void QueuePacketWithInit(Packet pc,EventHandler evnt, bool use_init)
	{
		PendingRequest2 pw = new PendingRequest2();
		pw.Packet = pc;
		pw.Callback = evnt;
		pw.Flag = use_init;
		instance.EnqueuePacket(pw);
	}
	
	internal static void QueueEventsFromVars(Dictionary<string,object> ht_table, EventHandler evnt, Packet pc, bool from_vars)
	{
		string[] keys = new string[ht_table.Keys.Count];

		// An empty table still queues the callback on its own through an EventAction.
		if (keys == null || keys.Length == 0)
		{
			QueueEventOnly(evnt);
			return;
		}
		ht_table.Keys.CopyTo(keys, 0);
		for(int i= 0; i < keys.Length; i++)
		{			
			
			EventHandler ev = null;
			// The callback is attached only when the packet does not claim the key through
			// UseEvent, and then only for errorID or a key found in the model name. The match is a
			// substring test: a model name of user_items also attaches the callback to a user key.
			if (!pc.UseEvent(keys[i]))
			{
				if (keys[i] == "errorID")
				{
					ev = evnt;
				}
				else
				{
					ev = pc.GetModelName().Contains(keys[i]) ? evnt : null;
				}
			}

			Action act = Action.Create(keys[i], ht_table, ev, from_vars, pc);
			// Keys for which Action.Create returns null are skipped.
			if (act == null)
				continue;

			messageQueue.Enqueue(act);
			
		}
		// The count covers the whole shared messageQueue, so the callback runs directly only when
		// no action from this call or any earlier one is waiting.
		if (messageQueue.Count == 0 && evnt != null && pc.EventCallAllways())
		{
			evnt(null, null);
		}
	}
	
	/// <summary>
	/// Queues the action for one command. Unlike QueueEventsFromVars, it has no errorID case. When
	/// Action.Create returns null, packets flagged EventCallAllways get their callback at once with
	/// null arguments.
	/// </summary>
	internal static void QueueEventCommand(string cmd, Dictionary<string,object> ht_table, EventHandler evnt, Packet pc, bool from_vars)
	{
		EventHandler ev = null;
		
		if (!pc.UseEvent(cmd))
 		{  
			ev = pc.GetModelName().Contains(cmd) ? evnt : null;
			
		}
		
		Action act = Action.Create(cmd, ht_table, ev, from_vars, pc);
		if (act == null)
		{
			if (evnt != null && pc.EventCallAllways())
				evnt(null, null);
			return;
		}
		

		messageQueue.Enqueue(act);
		
	}
	
	internal static void QueueEventOnly(EventHandler evnt)
	{
		Action act = new EventAction(evnt);
		
		messageQueue.Enqueue(act);	
	}
	
	internal static string GetDeviceId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	internal static bool IsLiveMode()
	{
		return !instance.Config.m_Debug;
	}
	
	/// <summary>
	/// With the debug config, the host from GameConfig stays fixed and the call is ignored.
	/// </summary>
	internal static void SetServerUrl(string srv)
	{
		if (!instance.Config.m_Debug)
		{
			serverUrl = srv;
		}
	}
	
	/// <summary>
	/// Passes the full URL and the current messageIndex to requestCoder, so Awake must have created
	/// requestCoder first.
	/// </summary>
	internal static string GetRequestCode(string url)
	{
		return requestCoder.MakeCode(serverUrl + url, GetServerIndex());
	}
	
	public static string GetClientVersion()
	{
		return clientVersion;
	}
	
	public static string GetPackageName()
	{
		return instance.Config.PackageName;
	}

	// Use this for initialization
	void Awake ()
	{
		// Chooses serverUrl. In the debug config it takes the ActiveHost entry of Hosts, or a
		// fixed default; in live mode it takes the Server value saved in PlayerPrefs, or the
		// default when that value is blank.
		Config = GameConfig.Read();
		
		SkipTimers = m_SkipTimers;
		
		if (Config.m_Debug)
		{
			if (Config.Hosts != null && Config.Hosts.ContainsKey(Config.ActiveHost))
				serverUrl = Config.Hosts[Config.ActiveHost];
			else
				serverUrl = "http://api.game.example/api/";
		}
		else
		{
			string url= PlayerPrefs.GetString("Server", string.Empty);
			// One specific saved server value removes the saved Server and Locale keys.
			if (url == "http://beta.game.example:8080/api/")
			{
				PlayerPrefs.DeleteKey("Server");
				PlayerPrefs.DeleteKey("Locale");
				PlayerPrefs.Save();
			}
			
			if (url.Trim() == string.Empty)
			{
				serverUrl = "http://api.game.example/api/";
			}
			else
				serverUrl = url;
		}


		Referer = (EReferer)Config.Referer;
		clientVersion = Config.Version;
		packageName = Config.PackageName;
		
		requestCoder = new bugreport.Bug();
		instance = this;
		streamPackets = new Queue<Packet>();
		refresh_game_idle = false;
		refresh_game_idle_time = 0;
		BuildWebClient();

		// page_loaded must exist before any upload completes, because OnQueueDone adds to it.
		page_loaded = new Queue<UploadResultHolder>();
	}

	/// <summary>
	/// Rebuilds the web client and queues resendPacket on HandleA for PacketProc. The packet is
	/// marked as cache and its counter goes up by one per retry. Its stored callback moves from
	/// bufferEvents into the request so SendRequest registers it again, and Flag is false so the
	/// packet is not initialised again.
	/// </summary>
	private static void RefreshFromSocket()
	{
		instance.BuildWebClient();
		if (resendPacket != null)
		{
			if (!resendPacket.IsCache())
				resendPacket.AddCache();
			resendPacket.counter++;
			
			EventHandler event_api = null;
			if (instance.bufferEvents.ContainsKey(resendPacket.GetID()))
			{
				event_api = instance.bufferEvents[resendPacket.GetID()];
				instance.bufferEvents.Remove(resendPacket.GetID());
			}
			
			PendingRequest2 pw = new PendingRequest2();
			pw.Packet = resendPacket;
			pw.Callback = event_api;
			pw.Flag = false;
			HandleA.Enqueue(pw);
		}
	}

	/// <summary>
	/// Only wraps the result and queues it; the real handling happens later in
	/// MessageQueueClientEx.
	/// </summary>
	private static void OnQueueDone(object sender, UploadValuesCompletedEventArgs e)
	{
		UploadResultHolder dr = new UploadResultHolder();
		dr.UploadResult = e;
		page_loaded.Enqueue(dr);
	}

	// Use this for initialization
	void Start ()
	{
		messageQueue = new Queue<Action>();
		
		_lastPacket= null;
		
		// The coroutines are started by name, and ClientUpdate is also stopped by name, so
		// renaming those methods breaks these calls.
		StartCoroutine("SendPacketQueue");
		StartCoroutine("MessageQueueClientEx");
		StartCoroutine("PacketProc");
		
		StartClientHostUpdate();
	}
	
	void StartClientHostUpdate()
	{
		StartCoroutine("ClientUpdate");
	}
	

	private void OnApplicationQuit()
	{
		if (AlchemyGameController.itemsWay != string.Empty)
		{
			AlchemyPlayPacket pck = new AlchemyPlayPacket(AlchemyGameController.itemsWay);
			pck.Init();
			WWW www = new WWW(pck.GetUrl(), pck.GetForm());
		}

		LogoutPacket pec = new LogoutPacket();
		pec.Init();
		http_proc = new WWW(pec.GetUrl(), pec.GetForm());
		
		this.StopCoroutine("ClientUpdate");

		if (http_client != null)
		{
			http_client.CancelAsync();
			http_client.UploadValuesCompleted -= OnQueueDone;
			http_client.Dispose();
		}
		
	}

	/// <summary>
	/// Button handler that quits the application whichever button was pressed.
	/// </summary>
	private static bool OnClick(object sender, EButton eb)
	{
		Application.Quit();
		
		return true;
	}
	
	/// <summary>
	/// Dialog handler for the case where the last packet can be retried: Ok queues resendPacket
	/// again through RefreshFromSocket, and Exit quits.
	/// </summary>
	private static bool OnClickBtn(object sender, EButton eb)
	{
		if (eb == EButton.Ok)
		{
			RefreshFromSocket();
		}
		
		if (eb == EButton.Exit)
		{
			Application.Quit();
			GUIUtility.ExitGUI();
		}
		return true;
	}
	
	/// <summary>
	/// Drops the pending resend.
	/// </summary>
	private static void OnMaxConnectionConfirm(object sender, EventArgs e)
	{
		resendPacket = null;
	}
	
	/// <summary>
	/// Dialog handler for the no-retry case; only Exit does anything.
	/// </summary>
	private static bool OnMaxConnectionClick(object sender, EButton eb)
	{
		if (eb == EButton.Exit)
		{
			Application.Quit();
			GUIUtility.ExitGUI();
		}
		return true;
	}
	
	/// <summary>
	/// Builds a modal warning window whose markup puts a notice icon in the left 30% and the
	/// content text in the right 70%. The content is inserted unchanged into the text attribute.
	/// </summary>
	private static WindowProperties GetWarningMessage(string caption, string content)
	{
		return new WindowProperties()
		{
			caption = caption,
			content = @"<h>
                      <v width=30%;>
                      <f>
                      <i  width=17.6%; height=61.3%; scale=StretchToFill; src=ib_notice;>
                      <f>
                      </v>
                      <v width=70%;>
                      <f>
                      <t text=" + content + @";> 
                      <f>
                      </v>
                      </h>",
			heigth = 45f,
			width = 70f,
			wndx = 0,
			wndy = 0,
			isModal = true,
			left = 4f,
			top = 5f,
			style = EWindowStyle.DecorFrame
		};
	}

	
	/// <summary>
	/// Shows the connection dialog with localized text, falling back to built-in English when the
	/// locale returns an empty string.
	/// </summary>
	internal static void ShowConnectionError(bool use_last_packet)
	{
		string msg1= Locale.GetText(eLocaleATOM.CONNECT_PROBLEMS_CAPTION);
		if (msg1 == string.Empty)
			msg1 = "Internet problem";
		
		string msg2= Locale.GetText(eLocaleATOM.CONNECT_PROBLEMS_TEXT);
		if (msg2 == string.Empty)
			msg2 = "There was a problem with your internet connection. Please check your settings. " + 
				"This is online game and it requires a permanent internet connection.";
		
		ShowDialog(msg1, msg2, use_last_packet);
	}
	
	/// <summary>
	/// use_last_packet picks the handler: with OnClickBtn, Ok retries resendPacket, while with
	/// OnMaxConnectionClick it does not. Both dialogs offer Ok and Exit.
	/// </summary>
	internal static void ShowDialog(string caption, string text, bool use_last_packet)
	{
		ButtonResultHandler callback;
		
		if (use_last_packet)
		{
			callback = new ButtonResultHandler(OnClickBtn);
		}
		else
		{
			callback = new ButtonResultHandler(OnMaxConnectionClick);
		}
		
		Dlg.ShowDialogWindowNGUI(new WrapWndParams()
		{
			IconName = "ib_notice",
			Message = caption,
			Caption = text,
			sound = EDialogSound.ui_negative,
			WindowId = 9999,
			Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Exit
			},
			ResultHandler = callback,
			Modal = true
		});
	}
	
	/// <summary>
	/// Rejects replies that are null, empty or shorter than four characters, or that contain
	/// internal server or 404 not found in any letter case. For example, ok fails on length, while
	/// exit, at exactly four characters, passes and is then handled by JSONDecode.
	/// </summary>
	private bool isResponseOk(string server_res)
	{
		if (this == null)
		{
			return false;
		}
		
		if (string.IsNullOrEmpty(server_res) || this == null || server_res.Length < 4)
			return false; 
		
		bool haveServerProblem = server_res.ToLower().Contains("internal server");
		
		if (haveServerProblem)
			return false; 
		return !server_res.ToLower().Contains("404 not found"); 
	}
	
	/// <summary>
	/// Decodes a reply for _lastPacket. The packet's callback is taken out of bufferEvents first,
	/// so at most one consumer receives it. The reply exit only calls the callback, and IsOwner
	/// packets get the raw decoded dictionary. Otherwise each top-level key is handled in turn and
	/// turned into queued commands.
	/// </summary>
	private void JSONDecode(string server_res)
	{
		if (this == null || string.IsNullOrEmpty(server_res))
			return;
		
		long id = _lastPacket.GetID();
		EventHandler ev = null;
		
		if (bufferEvents.ContainsKey(id))
		{
			ev = bufferEvents[id];
			bufferEvents.Remove(id);
		}

		if (server_res == "exit")
		{
			if (ev != null)
				ev(null, null);
			return;
		}

		// The reply must decode to a JSON object. In live mode, a failing cast here is caught and
		// reported by OnTransferResponsePlayer.
		Dictionary<string, System.Object> obj = (Dictionary<string, System.Object>)MiniJSON.JsonDecode(server_res);
		if (_lastPacket.IsOwner() && ev != null)
		{
			ev(obj, null);
			return;
		}
		
		// This stays false, so these commands are queued with from_vars off, unlike the ones from
		// EventParser.
		bool use_current = false;
		foreach (KeyValuePair<String, System.Object> i in obj)
		{
			// The type key carries nothing to process.
			if (i.Key == "type")
		  	{
			}
			else if( i.Key == "vars")
		  	{
				if (i.Value != null)
					EventParser(obj, ev);
				else if (ev != null && _lastPacket.EventCallAllways())
					ev(null, null);
		  	}
			else
			{
				string model_name = i.Key;
				Dictionary<String, System.Object> mi = new Dictionary<String, System.Object>();
				// last_events arrives as a list, so it is wrapped in a dictionary under its own
				// key.
				if (model_name == "last_events")
				{
				   	ArrayList vl = (ArrayList)i.Value;
					Dictionary<string, object> vls = new Dictionary<String, System.Object>();
					vls.Add(model_name, vl);
					mi = vls;
				}
				else if (model_name == "users_online")
				{
					World.SetHudValue((int)i.Value);
				}
				else if (model_name == "dragon_arrived")
				{
					// A bool means the dragon has arrived: the timer is zeroed, damage is reset
					// and a notification is shown. An int is the arrival time.
					object value = i.Value;
					if (value is bool)
					{
						World.SetDragonIntroTimer(0);
						World.GetCharacter().ResourceStore.Damage = 0;
						World.GetHudHandler().AddNotification(ENotificationType.dragon);
					}
					else if (value is int)
					{
						int send_time = (int)i.Value;
						// An arrival more than 120 seconds ahead of server time counts as still
						// coming. For example, a send_time of 1000 against a server time of 850 is
						// 150 ahead, so the timer is set to 1000 and the notification shows only
						// on the dragon screen.
						if (send_time - World.GetServerTime() > 120.0)
						{
							World.SetDragonIntroTimer(send_time);
							
							if (World.GetCurrentScreen() != EScreenID.game_dragon)
								World.GetHudHandler().RemoveNotification(ENotificationType.dragon);
							else
								World.GetHudHandler().AddNotification(ENotificationType.dragon);
						}
						else
						{
							// Within 120 seconds, a character with damage keeps the countdown, and
							// one without damage is treated as arrived.
							if (World.GetCharacter().ResourceStore.Damage > 0)
							{
								World.SetDragonIntroTimer(send_time);
								if (World.GetCurrentScreen() != EScreenID.game_dragon)
									World.GetHudHandler().RemoveNotification(ENotificationType.dragon);
								else
									World.GetHudHandler().AddNotification(ENotificationType.dragon);
								
							}
							else
							{
								World.GetHudHandler().AddNotification(ENotificationType.dragon);
								World.SetDragonIntroTimer(0);
								World.GetCharacter().ResourceStore.Damage = 0;
							}
						}
					}
				}
				else if (i.Value.GetType() == typeof(Dictionary<String, System.Object>))
				{
					mi = (Dictionary<String, System.Object>)i.Value;
				}
				
				// time has a value that is not a dictionary, so it is added to mi under its own
				// key before queuing.
				if (model_name == "time")
				{
					mi.Add(i.Key, i.Value);
					QueueEventCommand(model_name, mi, ev, _lastPacket, use_current);  
				}
				
				// current_user carries its data under an inner user entry.
				if ("current_user" == i.Key)
				{
					mi = (Dictionary<String, System.Object>)mi["user"];
				}

				// Keys that produced no data, such as users_online or dragon_arrived, queue
				// nothing.
				if (mi.Count != 0)
				{
					QueueEventCommand(model_name, mi, ev, _lastPacket, use_current);
				}
			}  
		}
	}  
	
	/// <summary>
	/// Turns the vars part of a reply into queued commands. A list is walked element by element
	/// through QueueEventsFromVars, and an empty list queues only the callback. A dictionary is
	/// checked for known keys, which are queued in a fixed order: resources_url, recipes, prices,
	/// current_user, user, opponent, user_items.
	/// </summary>
	private void EventParser(Dictionary<String, System.Object> serv_resp, EventHandler resp)
    {
		Type tp = serv_resp["vars"].GetType();
		
		if (tp.Equals(typeof(ArrayList)))
		{
			ArrayList vl = (ArrayList)serv_resp["vars"];

			if (vl.Count != 0)
			{
				IEnumerator ie = vl.GetEnumerator();
				while (ie.MoveNext())
				{
					Dictionary<string, object> v = (Dictionary<string, object>)ie.Current;
					// Null list entries are skipped.
					if (v == null)
					{
						continue;
					}
					QueueEventsFromVars(v, resp, _lastPacket, true);
				}
			}
			else
			{
				QueueEventOnly(resp);
			}
		}
		else
		{
			Dictionary<string, object> var_v = (Dictionary<string, object>)serv_resp["vars"];
			
			// A friends packet whose expected key is missing gets its callback at once and nothing
			// is queued. Without a callback, it continues below.
			if ((_lastPacket is FriendsListPacket && !var_v.ContainsKey("friends")) || (_lastPacket is FriendsEventsPacket && !var_v.ContainsKey("friends_events")))
			{
				if (resp != null)
				{
					resp(null, null);
					return;
				}
			}
			
			if (var_v.Count == 0)
				return;
			
			bool current_exist = var_v.ContainsKey("current_user");
			bool user_exist = var_v.ContainsKey("user");
			bool opp_exist = var_v.ContainsKey("opponent");
			bool user_items = var_v.ContainsKey("user_items");
			bool prices = var_v.ContainsKey("prices");
			
			if (var_v.ContainsKey("recipe_total_count"))
			{
				GUIAlchemyCauldHandler.recipe_total_count = (int)var_v["recipe_total_count"];
			}
			// For EventCallAllways packets, the callback runs now unless one of the packet's
			// models is present; GetModelName lists the models separated by semicolons. With the
			// models user;prices and a prices key present, no direct call is made here.
			if (_lastPacket.EventCallAllways())
			{
				string[] need_models = _lastPacket.GetModelName().Split(';');
				bool IsNoProccEvent = false;
				foreach (string m in need_models)
				{
					if (string.IsNullOrEmpty(m.Trim()))
						continue;
						if (var_v.ContainsKey(m))
						{
							IsNoProccEvent = true;
							break;
						}
				}
				
				if (!IsNoProccEvent)
				{
					if (resp != null)
						resp(null, null);
				}
			}
			
			if (var_v.ContainsKey("resources_url"))
			{
				QueueEventCommand("resources_url", var_v, resp, _lastPacket, true);
			}
			if (var_v.ContainsKey("recipes"))
			{
				QueueEventCommand("recipes", var_v, resp, _lastPacket, true);
			}

			if (prices)
			{
				QueueEventCommand("prices", var_v, resp, _lastPacket, true);
			}
			
			if (current_exist)
			{
				// current_user is queued with its inner user dictionary rather than the whole vars
				// table.
				Dictionary<string, object> vo = (Dictionary<string, object>)var_v["current_user"];
				Dictionary<string, object> c_usr = (Dictionary<string, object>)vo["user"];
				
				QueueEventCommand("current_user", c_usr, resp, _lastPacket, true);
			}
			
			if (user_exist)
				QueueEventCommand("user", var_v, resp, _lastPacket, true);
			
			if (opp_exist)
			{
				Dictionary<string, object> opp = (Dictionary<string, object>)var_v["opponent"];
				QueueEventCommand("opponent", var_v, resp, _lastPacket, true);
			}
			
			if (user_items)
			{
				QueueEventCommand("user_items", var_v, resp, _lastPacket, true);
			}
			
			// When none of the user-type keys is present, every key of the table goes through
			// QueueEventsFromVars.
			if (!current_exist && !opp_exist && !user_items && !user_exist)
			{
				QueueEventsFromVars(var_v, resp, _lastPacket, true);
				
			}

		}
    }

	/// <summary>
	/// Turns off the packet spinner state and removes the key that SpinnerStopForce registers.
	/// </summary>
	private void StopSpinnerAndBlocker()
	{
		World.Instance.m_SpinnerHandler.SetState("packet", false);
		World.RemoveLoadedAssetKey("ServerHandler");
	}

	/// <summary>
	/// Registers the blocker key, then turns the packet spinner on.
	/// </summary>
	private void SpinnerStart()
	{
		SpinnerStopForce();
		World.Instance.m_SpinnerHandler.SetState("packet", true);
	}

	private void SpinnerStopForce()
	{
		World.RegisterLoadedAssetKey("ServerHandler");
	}
	
	/// <summary>
	/// Sends the next packet from streamPackets straight through WWW rather than the web client,
	/// under a lock on that queue. Queue.Dequeue throws on an empty queue, so streamPackets must
	/// hold a packet.
	/// </summary>
	private void HandlerProcStopSend()
	{
		lock (streamPackets)
		{
			recv_end= true;
			_lastPacket = streamPackets.Dequeue();
			if (World.UseDebugLog)
			{
				Debug.LogWarning("REPEAT packet = " + _lastPacket.ToString());
			}
			http_proc = new WWW(_lastPacket.GetUrl(), _lastPacket.GetForm());
			
			if (World.UseDebugLog)
			{
				Debug.Log("REPEAT: www= url=" + http_proc.url + " " + _lastPacket.ToString() + " " + World.GetCurrentScreen());
			}

			SpinnerStart();
		}
	}

	/// <summary>
	/// Every m_IntervalUpdate seconds, while alchemy is idle and the merchant screen is not open,
	/// checks messageTimer. With the default of 120, a tick at 120 s that finds 0 sets it to 1. If
	/// nothing is sent before the tick at 240 s, that tick finds 1, resets it and queues a
	/// BlankPacket when the debug overlay is on and HandlerQ is empty.
	/// </summary>
	private IEnumerator ClientUpdate()
	{
		while (true)
		{
			yield return new WaitForSeconds(m_IntervalUpdate);

			if (!World.IsAlchemyIdle())
			{
				continue;
			}
			
			var _lastScreen = World.GetCurrentScreenBase();

			if (_lastScreen != null && _lastScreen.ScreenID == EScreenID.merchant)
				continue;

			if (messageTimer != 0)
			{
				messageTimer = 0;
				if (World.IsDebugOverlayOn && HandlerQ.Count == 0)
				{
					QueuePacketWithCallback(new BlankPacket(), null);
				}
			}
			else
			{
				messageTimer = 1;
			}
		}
	}

	/// <summary>
	/// Polls every half second and sends one HandlerQ request when none is in flight.
	/// IS_COMM_SEND_NOW is set before SendRequest so the next pass waits for the reply.
	/// </summary>
	private IEnumerator SendPacketQueue()
	{
		while (true)
		{
			if (HandlerQ.Count <= 0 || IS_COMM_SEND_NOW)
			{
				yield return new WaitForSeconds(0.5f);
				continue;
			}
			
			IS_COMM_SEND_NOW = true;
			PendingRequest2 pw = HandlerQ.Dequeue();
			SendRequest(pw);
			yield return new WaitForSeconds(0.001f);
		}
	}
	
	/// <summary>
	/// Handles at most one finished upload every half second.
	/// </summary>
	private IEnumerator MessageQueueClientEx()
	{
		UploadResultHolder qd= null;
		while (true)
		{
			if (page_loaded.Count > 0)
			{
				qd = page_loaded.Dequeue();

				OnTransferResponsePlayer(qd);

				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				yield return new WaitForSeconds(0.5f);
			}
		}		
	}
	
	/// <summary>
	/// Sends resends from HandleA one at a time. Before each one, it waits in 0.1 s steps, adding
	/// the frame time at each step, until time_breaker reaches MAX_DELAY_PACKETS, then resets it.
	/// Every pass ends with a one-second pause.
	/// </summary>
	private IEnumerator PacketProc()
	{
		while (true)
		{
			if (HandleA.Count > 0)
			{
				while (time_breaker < MAX_DELAY_PACKETS)
				{
					time_breaker += Time.deltaTime;
					yield return new WaitForSeconds(0.1f);
				}
				
				time_breaker = 0;
				PendingRequest2 pw = HandleA.Dequeue();
				SendRequest(pw);
				if (World.UseDebugLog)
				{
					Debug.LogError(" SEND  CACHE PACKET " + pw.Packet.counter + " " + pw.Packet.GetType() + " " + pw.Packet.GetDbgInf());
				}
			}
				
			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// Handles one finished upload. On error, it stores the packet in resendPacket and either
	/// resends it or shows the connection dialog. On success, it clears resendPacket and
	/// IS_COMM_SEND_NOW, decodes the body if isResponseOk accepts it, and stops the spinner.
	/// </summary>
	void OnTransferResponsePlayer(UploadResultHolder wd)
	{
		World.RemoveLoadedAssetKey("ServerHandler");
		if (wd == null || wd.UploadResult == null || this == null)
		{
			if (World.UseDebugLog)
			{
				Debug.LogError("wd == null || wd.data == null");
			}
			return;
		}
		
		if (wd.UploadResult.Error != null)
		{
			World.ClearLoadedAssetKeys();
			
			Packet pc = (Packet)wd.UploadResult.UserState;
			resendPacket = pc;
			
			// Errors that are not a WebException are resent at once, with no dialog and without
			// checking the retry counter.
			if (!(wd.UploadResult.Error is WebException))
			{
				if (World.UseDebugLog)
				{
					Debug.LogError("TRY ==  " + wd.UploadResult.Error.ToString());
				}
				RefreshFromSocket();
				World.ClearLoadedAssetKeys();
				return;
			}
			
			WebException exc = (WebException)wd.UploadResult.Error;
			if (World.UseDebugLog)
			{
				Debug.LogError(" TTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTT 0 " + exc.Status);
			}
			
			// The counter goes up once per RefreshFromSocket call. Starting from 0, failures seen
			// at counters 0 to 3 are resent, and the fifth failure, seen at 4, resets the counter,
			// drops the queued resends and takes the dialog path.
			bool use_reconnect = resendPacket.counter > 3;
			if (use_reconnect)
			{
				resendPacket.counter = 0;
				HandleA.Clear();
			}
			
			
			string msg1= string.Empty;
			string msg2= string.Empty;
			bool show_window = false;
			bool parse_res = true;
			switch (exc.Status)
			{
				// Protocol errors are never resent: they force the dialog, and the body is read
				// only so it can be reported.
				case WebExceptionStatus.ProtocolError:
				World.ClearLoadedAssetKeys();
				use_reconnect = true;
				show_window = true;
				parse_res = false;
				if (wd.UploadResult != null && wd.UploadResult.Result != null)
				{
					
					MemoryStream memStream = new MemoryStream(wd.UploadResult.Result);
					StreamReader sr = new StreamReader(memStream);
					string vl = sr.ReadToEnd();
					if (vl == null)
						vl = "NULL";
						
					sr.Close();
					memStream.Close();
					memStream.Dispose();
					
					if (World.UseDebugLog)
					{
						Debug.LogError("serv -- " + vl);
					}
					ErrorReporter.SentFormattedMSG("WebExceptionStatus.ProtocolError  = " + vl, "pc = " + resendPacket.GetType() + " " + resendPacket.GetURI());
				}
				break;

				case WebExceptionStatus.Timeout:
				// A timeout rebuilds the client. The packet is then resent if its counter is still
				// low; otherwise the dialog shows.
				BuildWebClient();
				show_window = true;
				break;
				
				case WebExceptionStatus.ConnectFailure:
				case WebExceptionStatus.ConnectionClosed:
				case WebExceptionStatus.ReceiveFailure:
				case WebExceptionStatus.NameResolutionFailure:
				case WebExceptionStatus.UnknownError:
				show_window = true;
				break;

				default:
				show_window = true;
				break;
			}
			
			// Every case sets show_window, so once use_reconnect is set the dialog shows.
			// Otherwise a resend follows through parse_res, which only ProtocolError clears.
			if (use_reconnect)
			{
				if (show_window)
				{
					msg1= Locale.GetText(eLocaleATOM.CONNECT_PROBLEMS_CAPTION);
					if (msg1 == string.Empty)
						msg1 = "Internet problem";
					
					msg2= Locale.GetText(eLocaleATOM.CONNECT_PROBLEMS_TEXT);
					if (msg2 == string.Empty)
						msg2 = "There was a problem with your internet connection. Please check your settings. " + 
							"This is online game and it requires a permanent internet connection.";
					
					ShowDialog(msg1, msg2, true);
				}
			}
			else if (parse_res)
				RefreshFromSocket();
			return;
		}
		
		resendPacket = null;

		MemoryStream ms = new MemoryStream(wd.UploadResult.Result);
		StreamReader sr2 = new StreamReader(ms);
		string response = sr2.ReadToEnd();
		sr2.Close();
		ms.Close();
		ms.Dispose();

		if (World.UseDebugLog)
		{
			Debug.LogError(response);
		}
		
		// The next HandlerQ request is released here, before decoding.
		IS_COMM_SEND_NOW = false;
		
		if (isResponseOk(response))
		{
			_lastPacket = (Packet)wd.UploadResult.UserState;
			
			// With debug logging on, decode exceptions are not caught and leave this method,
			// skipping StopSpinnerAndBlocker. Otherwise they are reported through ErrorReporter.
			if (World.UseDebugLog)
			{
				this.JSONDecode(response);
			}
			else try
			{
				this.JSONDecode(response);
			}
			catch (Exception ex)
			{
				ErrorReporter.SentFormattedMSG(ex.Message + " ## " + _lastPacket.GetAddUrl(), ex.StackTrace);
			}
		}
		else
		{
			StopSpinnerAndBlocker();
			
			Dlg.ShowDialogWindowNGUI(106);
			
			// A non-JSON or error page is dropped after showing the dialog; the spinner
			// is stopped first because the return skips the end of this method.
			return;
		}

		StopSpinnerAndBlocker();
	}
}
