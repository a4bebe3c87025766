/*
 * Runs the start-up path that follows login for the World component, and holds its sound, music,
 * settings, asset-loading and building-lookup helpers. HandleNotificationSetup reads the
 * notification preference and any pending plugin notification, picks a target screen and rebuilds
 * the back-navigation stack from ScreenRedirects. It then passes OnLoginComplete as the handler to
 * Merchant.LoadItems; that handler may assign the screen, and it raises LoginCompleted. Effects
 * and music load through ResourceHandler.Load with callbacks that build GameObjects carrying an
 * AudioSource; music objects are tagged "audio" so that a new track can fade out the old ones.
 * Setters write to PlayerPrefs at once, and the building maps are filled lazily from the BuildData
 * asset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//------------------------------//
public partial class World : MonoBehaviour {
//------------------------------//
	
	//----------------------------------------------------------//
	internal void HandleNotificationSetup(object sender, System.EventArgs e) {
	//----------------------------------------------------------//
		bool isEnableNotifications = false;
		// A missing key means a first run, so notifications start enabled and the plugin is told
		// so. SetNotificationsEnabled further down then stores the choice as 1, so later runs take
		// the else branch.
		if( !PlayerPrefs.HasKey( "isEnableNotifications" ) ) {
			isEnableNotifications = true;
			NotificationPlugin.SetEnableNotification( true, true );		
		} else {
			// A stored 1 means enabled; any other stored value counts as disabled.
			int value = PlayerPrefs.GetInt( "isEnableNotifications", 0);
			isEnableNotifications = value == 1 ? true : false;
		}

		if( isEnableNotifications ) {		
			string activeNotification = string.Empty;
			// The pending plugin result is taken once and cleared, so a later call to this method
			// will not route to the same screen again.
			if( rezultfromplugin != string.Empty ) {
				activeNotification = rezultfromplugin;
				rezultfromplugin = string.Empty;
			}

			if( activeNotification.Trim() != string.Empty ) {
				// The payload is '^'-separated: field 0 selects the target screen, and for "7" and
				// "8" field 1 holds a JSON quest object. Those two cases index data[1], so such a
				// payload needs at least two fields.
				string[] data = activeNotification.Split( new char[]{ '^' } );

				switch( data[ 0 ] ) {
				//----------//
					case "-3":
						LastScreen = EScreenID.chat;
						// The chat window index is reset so the chat screen opens on its first
						// window.
						ChatHandler.currWndID = 0;
					break;
				//----------//
					case "-1":
						LastScreen = EScreenID.arena;
					break;
				//----------//
					case "3":
						LastScreen = EScreenID.inf_board;
					break;
				//----------//
					case "4":
						LastScreen = EScreenID.inf_board;
					break;
				//----------//
					case "15":
						LastScreen = EScreenID.inf_board;
					break;
				//----------//
					case "26":
						LastScreen = EScreenID.inf_board;
						// Besides routing to the info board, this case preselects window 2 and
						// friend window 0 in InfoboardHandler.
						InfoboardHandler.currWndID   = 2; 
						InfoboardHandler.currFrWndID = 0; 
					break;				
				//----------//
					case "5":
						LastScreen = EScreenID.cave;
					break;
				//----------//
					case "6":
						LastScreen = EScreenID.cave;
					break;
				//----------//
					case "7":
						LastScreen = EScreenID.battlefield_quest;
						// The same JSON is decoded twice: once to build CurrentQuest and once as
						// the argument for AssignScreen.
						CurrentQuest = new QuestInfo( MiniJSON.JsonDecode( data[ 1 ] ) as Dictionary<string, object> );
						AssignScreen( EScreenID.battlefield_quest, new ScreenState(), MiniJSON.JsonDecode( data[ 1 ] ) as Dictionary<string, object>  );
					break;
				//----------//
					case "8":
						LastScreen = EScreenID.battlefield_quest;
						CurrentQuest = new QuestInfo( MiniJSON.JsonDecode( data[ 1 ] ) as Dictionary<string, object> );
						AssignScreen( EScreenID.battlefield_quest, new ScreenState(), MiniJSON.JsonDecode( data[ 1 ] ) as Dictionary<string, object> );	
					break;
				//----------//	
					case "9":
						LastScreen = EScreenID.guard;
					break;
				//----------//
				} //    end switch
			}
		}
		
		// The result of the preference check is written back here. On a first run this saves 1 and
		// informs the plugin again.
		SetNotificationsEnabled( isEnableNotifications );
		//--------------------------------//
		EScreenID file = LastScreen;
		// The "used" value means no screen was chosen, so the stack is built from the screen
		// currently shown.
		if( LastScreen == EScreenID.used ) {
			file = GetCurrentScreen();
		}

		// A character whose guild id is 0 cannot land on a guild screen, so the target falls back
		// to the village.
		if( GetCharacter() != null && GetCharacter().GetGuildId() == 0 && GuildHandler.IsGuildScreen( file ) ) {
			file = EScreenID.village;
		}

		List< ScreenState > list = new List< ScreenState >();

		//----------//
		if( file == EScreenID.intro ) {
			file = EScreenID.village;
		}
		//----------//
		if( file == EScreenID.facebook_synch ) {
			file = EScreenID.village;
		}
		//----------//	
		if( LastScreen == EScreenID.game_fortune || LastScreen == EScreenID.game_shell || LastScreen == EScreenID.game_bow ) {
			// LastScreen is reset here as well as file, so OnLoginComplete sends the player to the
			// village instead of reopening one of these mini-games.
			file = LastScreen = EScreenID.village;
		}

		if( file == EScreenID.game_dragon ) {
			file = EScreenID.village;
		}

		// The walk follows ScreenRedirects parent links until it reaches the village. The counter
		// stops it after 100 steps even if the chain never reaches the village.
		int idx = 0;
		while( file != EScreenID.village ) {
			idx++;
			if( idx > 100 ) {
				break;
			}
			PointData info = null;
				
			if( !ScreenRedirects.ContainsKey( file ) ) {				
				if( UseDebugLog ) {
					Debug.LogError( "!m_TreeScreens.ContainsKey(tmp) tmp = " + file );
				}
				continue;
			}
			// The settings come from the child screen, but the state pushed is the parent it
			// redirects to. Example with A→B and B→village: the list becomes [(B, settings of A),
			// (village, settings of B)].
			info = GetScreenSettings( file );
			file = ScreenRedirects[ file ];
			// A redirect to init is treated as the village, which also ends the loop.
			if( file == EScreenID.init ) {
				file = EScreenID.village;
			}

			ScreenState item = new ScreenState( file, info );
			list.Add( item );
		}
		
		// The list is pushed from last to first, so its first entry, the nearest parent, ends on
		// top of screenStack. In the A→B example, village is pushed first and B sits on top.
		for( int i = list.Count - 1; i >= 0; i-- ) {
				screenStack.Push( list[i] );
		}
		
		// OnLoginComplete runs as the completion handler of the merchant item load, so the login
		// steps in that method depend on this call.
		Merchant.LoadItems( new System.EventHandler( OnLoginComplete ) );
		StartCheckPurchases();
		// The coroutine is started by name, so renaming CheckCloneWaitScreen breaks this string.
		StartCoroutine( "CheckCloneWaitScreen" );
		CheckWheelOfFortuneEvent();
	} //    end HandleNotificationSetup
	
	IEnumerator CheckCloneWaitScreen () {
		// Waits one frame before asking about clones, so the dialog is shown outside the current
		// setup pass.
		yield return 0;
		
		ShowCloneDialog();
	} //    end CheckCloneWaitScreen

	private void ShowCloneDialog() {
	//----------------------//
		bool result = false;
		// Without a CloneManager the check is skipped and no dialog appears.
		if( CloneManager != null ) {
			result = CloneManager.CallStatic<bool>( "containsClone" );
		}
 
		if( result ) {
			// A Yes/No dialog whose answer goes to OnCloneDialogResult. Only Yes triggers the
			// clone removal.
			Dlg.ShowDialogWindowNGUI( new WrapWndParams{
				WindowId	= -500,
				Message 	= Locale.GetText( 1997 ),
				Caption 	= Locale.GetText( 1998 ),
				Buttons	= new ArrayList(){ EButton.Yes, EButton.No },
				ResultHandler 	= new ButtonResultHandler( OnCloneDialogResult )
			}
			);
		}
	} //    end ShowCloneDialog

	private bool OnCloneDialogResult( object sender, EButton btn ) {
	//----------------------//
		if( EButton.Yes == btn && CloneManager != null ) {
			// The Java side is told to remove the clone only when the player picks Yes and the
			// manager object still exists.
			CloneManager.CallStatic( "removeClone" );
		}
		return true;
	} //    end OnCloneDialogResult


	
	internal void CheckWheelOfFortuneEvent() {
		// Tutorial players are skipped, as is any call made before a World instance or a character
		// exists.
		if( Instance != null && GetCharacter() != null && !GetCharacter().InTutorial ) {

			// Both Unix timestamps are turned into DateTime values so their difference can be read
			// in hours.
			System.DateTime withTime		= Utility.GetDateTimeFromUnixTime( (uint)GetServerTime());
			System.DateTime wheelPlayTime	= Utility.GetDateTimeFromUnixTime( (uint)GetCharacter().wheel_last_play_time);

			System.TimeSpan passTime = withTime - wheelPlayTime;

			// The event fires once 24 hours have passed since the last wheel play and the dragon
			// intro timer is zero. Example: a last play at 1000 and a server time of 87400 differ
			// by 86400 seconds, which is exactly 24 hours, so the event fires.
			if( ( passTime.TotalHours >= 24 ) && GetDragonIntroTimer() == 0 ) {
				if( EScreenID.game_dragon != GetCurrentScreen() ) {
					GameEvent data = new GameEvent();
					data.Kind = EKind.CAN_PLAY_WHEEEL_OF_FORTUNE;
					// The wheel event goes through the ProcessGameEvent coroutine on Instance,
					// started by name, and is not queued while the dragon screen is showing.
					Instance.StartCoroutine( "ProcessGameEvent", data );
				}
			}
		}
	} //    end CheckWheelOfFortuneEvent

	//----------------------------------------------------------//
	private void ClearReferral(object sender, System.EventArgs e) {
	//----------------------------------------------------------//
		
		using( AndroidJavaClass cs = new AndroidJavaClass( NotificationPlugin.NotificationPakadgeName ) ) {
			// The using block disposes the Java class handle after the static call.
			cs.CallStatic( "clearReferral" );
		}
	} //    end ClearReferral
	
	//----------------------------------------------------------//
	private void OnLoginComplete(object sender, System.EventArgs e) {
	//----------------------------------------------------------//
		if( Instance != null && CurrentState != AuthMode.invalid ) {
			// When the login handler is still in a non-invalid state, it is reset and LastScreen
			// becomes "used", so the screen assignment below is skipped.
			CurrentState	   = AuthMode.invalid;
			LastScreen    = EScreenID.used;
		}
		if( LastScreen != EScreenID.used ) {
			// The dragon mini-game is never reopened after login; the player goes to the village
			// instead.
			if( LastScreen == EScreenID.game_dragon ) {
				LastScreen = EScreenID.village;
			}
			AssignScreenSimple( LastScreen );
		}
		// IsBlocked keeps the tutorial step check from running twice if this handler fires again.
		if( Character.InTutorial && !Character.IsBlocked ) {
			Character.IsBlocked = true;
			uint serverTimeStamp = (uint) Progression.GetStep();
			CheckTutorialStep( serverTimeStamp );
		}
		
		// IsLoggedIn is set before LoginCompleted is raised, so subscribers already see the
		// logged-in state.
		IsLoggedIn = true;
		if( LoginCompleted != null ) {
			LoginCompleted( null, null );	
		}
		
		if( Instance != null && CurrentState != AuthMode.invalid ) {
			if( UseDebugLog )
				Debug.LogError( "World.ThisWorld.m_LoginHandler.m_state = " + CurrentState );
			CurrentState = AuthMode.invalid;
		}

		// The forced password-change flow applies only to mail-channel logins of level 2 or higher
		// that have neither changed nor skipped the password.
		if( StartupScreen.Connection.Data == ShareChannel.mail && !GetIsPassChanged() && Character.GetLevel() >= 2 && !GetIsPassChangeSkipped() ) {
			// Characters created before this timestamp cutoff skip the forced password change, and
			// the skip is saved to prefs. Newer characters get the ForceSetPass coroutine.
			if( GetCharacter().created_at < 1359763200 ) {
				// The skip is kept in memory and in PlayerPrefs, so this branch is not taken again
				// on later logins.
				SetIsPassChanged( true );
				SetIsPassChangeSkipped( true );
				PlayerPrefs.SetInt( "SkipPassChanged",  1 );
				PlayerPrefs.SetInt( "PassChanged", 		1 );
				PlayerPrefs.Save();
			} else {
				if( UseDebugLog )
					Debug.Log( "<<<<<<<<<<<<<<<<<<<<<  World.m_Char.created_at  >>>>>>>>>>>>>>>>>>>>  " + GetCharacter().created_at );
				StartCoroutine( "ForceSetPass" );
			}
		}
	} //    end OnLoginComplete

	//----------------------------------------------------------//
	internal static void SetMusicVolume( float volume ) {
	//----------------------------------------------------------//
		MusicVolume = volume;
		// The volume is stored on a 0–100 scale and handed to ApplyMusicVolume as 0–1. For
		// example, 50 is applied as 0.5.
		PlayerPrefs.SetFloat( "MusicVolume", MusicVolume );
		PlayerPrefs.Save();
		//----------//
		if( Instance != null ) {
			// Without a World instance the value is only saved; it takes effect the next time a
			// volume is applied.
			Instance.ApplyMusicVolume( MusicVolume == 0 ? 0 : MusicVolume / 100 );
		}
	} //    end SetMusicVolume

	//----------------------------------------------------------//
	internal static void SetFxVolume( float volume ) {
	//----------------------------------------------------------//
		FxVolume = volume;
		// The same 0–100 to 0–1 scaling as for music applies; 25 becomes 0.25.
		PlayerPrefs.SetFloat( "FXVolume", FxVolume );
		PlayerPrefs.Save();
		//----------//
		if( Instance != null ) {
			Instance.ApplyFxVolume( FxVolume == 0 ? 0 : FxVolume / 100 );
		}
	} //    end SetFxVolume

	//----------------------------------------------------------//
	internal static void EnableNotifications() {
	//----------------------------------------------------------//
		notificationsEnabled = true;
		// Unlike SetNotificationsEnabled, this only updates the field and the preference and does
		// not call NotificationPlugin.
		PlayerPrefs.SetInt( "isEnableNotifications", 1 );
		PlayerPrefs.Save();
	} //    end EnableNotifications

	//----------------------------------------------------------//
	internal static void SetNotificationsEnabled( bool enable ) {
	//----------------------------------------------------------//
		notificationsEnabled = enable;
		PlayerPrefs.SetInt( "isEnableNotifications", enable ? 1 : 0 );
		PlayerPrefs.Save();
		// The plugin is called after the preference is saved, so the stored value and the plugin
		// state match even if the plugin call fails.
		NotificationPlugin.SetEnableNotification( enable );
	} //    end SetNotificationsEnabled

	//----------------------------------------------------------//
	internal static void SetTooltipsEnabled( bool enable ) {
	//----------------------------------------------------------//
		TooltipsEnabled = enable;
		// Enabled is stored as 1 and disabled as 2, not 0, so any reader of "isEnableTooltips"
		// must treat 2 as off.
		PlayerPrefs.SetInt( "isEnableTooltips", enable ? 1 : 2 );
		PlayerPrefs.Save();
	} //    end SetTooltipsEnabled

	//----------------------------------------------------------//
	internal static float GetMusicVolume() {
	//----------------------------------------------------------//
		return MusicVolume;
	} //    end GetMusicVolume

	//----------------------------------------------------------//
	internal static float GetFxVolume() {
	//----------------------------------------------------------//
		return FxVolume;
	} //    end GetFxVolume

	//----------------------------------------------------------//
	internal static void SetMusicEnabled( bool isEnable ) {
	//----------------------------------------------------------//
		isEnableMusic = isEnable;
		PlayerPrefs.SetInt( "isEnableMusic", ( isEnable ? 1 : 0 ) );
		PlayerPrefs.Save();
		// The flag and preference are set first; SetMusicEnabled2 then applies the change.
		SetMusicEnabled2( isEnable );
	} //    end SetMusicEnabled

	//----------------------------------------------------------//
	internal static void SetSfxEnabled( bool isEnable ) {
	//----------------------------------------------------------//
		isEnableSFX = isEnable;
		PlayerPrefs.SetInt( "isEnableSFX", ( isEnable ? 1 : 0 ) );
		PlayerPrefs.Save();
		// With no instance, the flag and preference are saved but no audio source is changed.
		if( Instance != null ) {
			Instance.SetFxEnabled( isEnable );
		}
	} //    end SetSfxEnabled

	//----------------------------------------------------------//
	internal static bool AreNotificationsEnabled() {
	//----------------------------------------------------------//
		int enable = PlayerPrefs.GetInt( "isEnableNotifications", 0 );

		// Reads the stored preference, not the field, and an absent key counts as disabled.
		// HandleNotificationSetup, by contrast, treats an absent key as a first run with
		// notifications on.
		return enable == 1 ? true : false;
	} //    end AreNotificationsEnabled

	//----------------------------------------------------------//
	internal static bool TooltipsEnabled {
	//----------------------------------------------------------//
		get {
			// The getter and setter read and write IsFirstLaunch.
			return IsFirstLaunch;
		}
		set {
			IsFirstLaunch = value;
		}
	} //    end TooltipsEnabled

	//----------------------------------------------------------//
	internal static bool FartsSoundEnabled {
	//----------------------------------------------------------//
		get {
			// The getter reads only the preference and defaults to off, while the setter also
			// assigns IsMaintenanceMode.
			return PlayerPrefs.GetInt( "isEnableFartsSound", 0 ) == 1 ? true : false;
		}
		set {
			IsMaintenanceMode = value;
			PlayerPrefs.SetInt( "isEnableFartsSound", value ? 1 : 0 );
			PlayerPrefs.Save();
		}
	} //    end FartsSoundEnabled
	
	//----------------------------------------------------------//
	public static void PlayFx( string clip_name, EFXflag fxFlag ) {
	//----------------------------------------------------------//
		
		//----------//
		if( fxFlag == EFXflag.skipIfPlaing && GameObject.Find( "Audio: " + clip_name ) != null ) {
			return;
		}

		PlayFx( clip_name );
	} //    end PlayFx
	
	//----------------------------------------------------------//
	public static void PlayFartFx( string clip_name ) {
	//----------------------------------------------------------//
		GameObject fart = GameObject.Find( "fart" );
		if( fart != null ) {
			// PlayShortFx renames any clip whose name starts with "fart" to the object name
			// "fart". Destroying the one found here stops the previous such sound before the next
			// one loads.
			Object.Destroy( fart );
		}
		PlayFx( clip_name );
	} //    end PlayFartFx
	

	
	//----------------------------------------------------------//
	public static void PlayShortFx( UnityEngine.AudioClip clip ) {
	//----------------------------------------------------------//
		PlayShortFx(  clip, new AudioDataWrap{ volume = -1 } );
	} //    end PlayShortFx
	//----------------------------------------------------------//
	public static void PlayShortFxCicle( UnityEngine.AudioClip clip, AudioDataWrap adw ) {
	//----------------------------------------------------------//
		if( clip == null ) {
			return;
		}
		GameObject go = new GameObject( "FX: " + clip.name );
		go.AddComponent< AudioOnGameObject >();
		go.tag = "fx";
		AudioSource audio = go.AddComponent<AudioSource>();
		audio.clip = clip;
		
		// A volume of -1 means the global effect volume, scaled from 0–100 to 0–1.
		if( adw.volume != -1 ) {
			audio.volume = adw.volume;
		} else {
			audio.volume = GetFxVolume() / 100;
		}
		
		audio.loop = true;
		audio.Play();
		
		// A looping effect is destroyed only when a positive time is given. With time 0 it loops
		// until something else destroys the object.
		if( adw.time > 0 ) {
			Object.Destroy( go, adw.time);
		}
	} //    end PlayShortFxCicle
	
	//----------------------------------------------------------//
	public static void PlayFxCicle( string clip_name ) {
	//----------------------------------------------------------//
		PlayFxCicle( clip_name, -1, 0 );
	} //    end PlayFxCicle
	
	//----------------------------------------------------------//
	public static void PlayFxCicleTime( string clip_name, float time ) {
	//----------------------------------------------------------//
		PlayFxCicle( clip_name, -1, time );
	} //    end PlayFxCicleTime
	
	//----------------------------------------------------------//
	public static void PlayFxCicle( string clip_name, float volume, float time ) {
	//----------------------------------------------------------//
		if( FxVolume == 0 || !isEnableSFX ) {
			return;
		}
		
		if( clip_name != null && clip_name != string.Empty ) {
			AudioDataWrap awd = new AudioDataWrap();
			awd.volume = volume;

			awd.time = time;
			// The volume and duration travel in the AudioDataWrap attached to the callback, and
			// OnFxCycleLoaded unpacks them.
			WrapAssignDelegate wd = new WrapAssignDelegate( OnFxCycleLoaded, awd );
			Object clip = ResourceHandler.Load( clip_name, wd );
		}
	} //    end PlayFxCicle

	//----------------------------------------------------------//
	private static void OnFxCycleLoaded( Object assigned, WrapAssignDelegate wd ) {
	//----------------------------------------------------------//
		PlayShortFxCicle( (AudioClip)assigned , (AudioDataWrap)wd.m_Params );
	} //    end OnFxCycleLoaded

	//----------------------------------------------------------//
	public static void PlayShortFx( UnityEngine.AudioClip clip,  AudioDataWrap adw ) {
	//----------------------------------------------------------//
		if( clip == null ) {
			return;
		}
		//----------//
		GameObject go = new GameObject( "FX: " + clip.name );
		// Clip names starting with "fart" get the fixed object name "fart", which lets PlayFartFx
		// find and stop them.
		if( clip.name.StartsWith( "fart" ) ) {
			go.name = "fart";
		}
		//----------//
		go.AddComponent< AudioOnGameObject >();
		go.tag = "fx";
		AudioSource audio = go.AddComponent<AudioSource>();
        audio.loop = adw.loop;
		audio.clip = clip;
		audio.pitch  = adw.pitch;
		if( adw.fromPosition ) {
			audio.time = adw.time;
		}
		
		// A volume of -1 means the global effect volume; any other value is used as a direct 0–1
		// volume.
		if( adw.volume != -1 ) {
			audio.volume = adw.volume;
		} else {
			audio.volume = GetFxVolume() / 100;
		}

		audio.Play();
		// A time of 0 destroys the object after the clip's full length, for example 2.5 seconds
		// for a 2.5-second clip. Otherwise it is destroyed after the given time.
		Object.Destroy( go, adw.time == 0 ? ( clip.length ) : adw.time);
	} //    end PlayShortFx

	//----------------------------------------------------------//
	public static void PlayFx( string clip_name ) {
	//----------------------------------------------------------//
		PlayFx( clip_name, -1 );
	} //    end PlayFx

	//----------------------------------------------------------//
	public static void PlayFx( string clip_name, AudioDataWrap awd  ) {
	//----------------------------------------------------------//
		if( FxVolume == 0 || !isEnableSFX ) {
			return;
		}

		if( clip_name != null && clip_name != string.Empty ) {
			// The supplied AudioDataWrap goes unchanged to OnSfxLoaded and then PlayShortFx, so
			// its volume, pitch, loop and time fields all apply.
			WrapAssignDelegate wd = new WrapAssignDelegate( OnSfxLoaded, awd );
			Object clip = ResourceHandler.Load( clip_name, wd );			
		}
	} //    end PlayFx

	//----------------------------------------------------------//
	public static void PlayFx( string clip_name, float volume, float pitch ) {
	//----------------------------------------------------------//
		if( FxVolume == 0 || !isEnableSFX ) {
			return;
		}
		
		if( clip_name != null && clip_name != string.Empty ) {
			AudioDataWrap awd = new AudioDataWrap();
			awd.pitch = pitch;
			awd.volume = volume;
			WrapAssignDelegate wd = new WrapAssignDelegate( OnSfxLoaded, awd );
			Object clip = ResourceHandler.Load( clip_name, wd );			
		}
	} //    end PlayFx
	
	//----------------------------------------------------------//
	public static void PlayFx( string clip_name, float volume ) {
	//----------------------------------------------------------//
		if( FxVolume == 0 || !isEnableSFX ) {
			return;
		}
		
		if( clip_name != null && clip_name != string.Empty ) {
			AudioDataWrap awd = new AudioDataWrap();
			awd.volume = volume;
			WrapAssignDelegate wd = new WrapAssignDelegate( OnSfxLoaded, awd );
			Object clip = ResourceHandler.Load( clip_name, wd );
		}
	} //    end PlayFx
	
	//----------------------------------------------------------//
	private static void OnSfxLoaded( Object assigned, WrapAssignDelegate wd ) {
	//----------------------------------------------------------//
		PlayShortFx( (AudioClip)assigned , (AudioDataWrap)wd.m_Params );
	} //    end OnSfxLoaded

	//----------------------------------------------------------//
	public static void PlayFx2( string clip_name ) {
	//----------------------------------------------------------//
		if( FxVolume == 0 || !isEnableSFX ) {
			return;
		}
		
		if( clip_name != null && clip_name != string.Empty ) {
			AudioDataWrap awd = new AudioDataWrap();
			WrapAssignDelegate wd = new WrapAssignDelegate( OnSfx2Loaded, awd );
			Object clip = ResourceHandler.Load( clip_name, wd );
			// When UseResources is off, the object returned by Load is played at once through the
			// same callback.
			if( !UseResources ) {
				OnSfx2Loaded( clip, wd );
			}
		}
	} //    end PlayFx2

	//----------------------------------------------------------//
	private static void OnSfx2Loaded( Object assigned, WrapAssignDelegate wd ) {
	//----------------------------------------------------------//
		AudioSourceFx2.Stop();
		AudioSourceFx2.clip = null;
		Object.DestroyImmediate( AudioSourceFx2 );
		AudioSourceFx2 = Instance.gameObject.AddComponent< AudioSource >();
		AudioSourceFx2.clip = (AudioClip)assigned;
		AudioDataWrap awd = (AudioDataWrap)wd.m_Params;
		AudioSourceFx2.loop = true;
		// The passed AudioDataWrap is not used for volume; the source plays at the global effect
		// volume scaled to 0–1.
		AudioSourceFx2.volume = FxVolume / 100;
		AudioSourceFx2.Play();
	} //    end OnSfx2Loaded
	
	//----------------------------------------------------------//
	internal static void StopMusic() {
		//----------------------------------------------------------//
		SetMusicEnabled2( false );
	} //    end StopMusic

	//----------------------------------------------------------//
	internal static void PlayMusic( string clip_name, bool loop, bool fromPosition, bool force_destroy ) {
	//----------------------------------------------------------//
		PlayMusicAtVolume( clip_name, loop, fromPosition, force_destroy, 1 );
	} //    end PlayMusic
	
	//----------------------------------------------------------//
	internal void PlayMusicWithCallback( string clip_name, bool loop, float volumepercent,  AssignDelegate dlg ) {
	//----------------------------------------------------------//
		if( MusicVolume == 0 || !isEnableMusic ) {
			return;
		}
		
		// CurrentMusicClip is updated before the load finishes, so a second request for the same
		// name takes the else branch even while the first load is still pending.
		if( clip_name != CurrentMusicClip ) {
			CurrentMusicClip = clip_name;
			// fromPosition is forced on here, so the track resumes from its saved ClipPositions
			// entry when one exists.
			WrapAssignDelegate wd = new WrapAssignDelegate( OnMusicLoaded, new AudioDataWrap{ fromPosition = true, loop = loop, volume = volumepercent, dlg = dlg } );
			Object clip = ResourceHandler.Load( clip_name, wd );
			
			if( !UseResources ) {
				OnMusicLoaded( clip, wd );
			}
		} else {
			// For the current clip, the existing "Audio: " object gets the new volume percentage.
			// If a callback is given, the clip restarts and the callback receives the source.
			GameObject go = GameObject.Find( "Audio: " + clip_name );
			if( go != null ) {
				AudioOnGameObject go_audio = go.GetComponent< AudioOnGameObject >();
				go_audio.customPercentVolume = volumepercent;
				go_audio.UpdateVolume();
				if( dlg != null ) {
					AudioSource source = go_audio.PlayAgain();
					dlg( source, null );
				}
			}
		}
	} //    end PlayMusicWithCallback
	
	
	//----------------------------------------------------------//
	internal static void PlayMusicAtVolume( string clip_name, bool loop, bool fromPosition, bool force_destroy, float volumepercent) {
	//----------------------------------------------------------//
		if( MusicVolume == 0 || !isEnableMusic ) {
			// Music is skipped while the music volume is 0 or music is disabled, and
			// CurrentMusicClip is left unchanged.
			return;
		}
		
		if( UseDebugLog )
			Debug.LogWarning( "######### PLAY " + clip_name + "    " + CurrentMusicClip );
		

		
		if( clip_name != CurrentMusicClip ) {
			CurrentMusicClip = clip_name;
			WrapAssignDelegate wd = new WrapAssignDelegate( OnMusicLoaded, new AudioDataWrap{ fromPosition = fromPosition, loop = loop, volume = volumepercent } );
			Object clip = ResourceHandler.Load( clip_name, wd );

			if( !UseResources ) {
				OnMusicLoaded( clip, wd );
			}
		} else {
			GameObject go = GameObject.Find( "Audio: " + clip_name );
			if( go != null ) {
				//----------//
				go.tag = "audio";
				AudioOnGameObject go_audio = go.GetComponent< AudioOnGameObject >();
				go_audio.customPercentVolume = volumepercent;
				go_audio.UpdateVolume();
			}
		}
	} //    end PlayMusicAtVolume

	//----------------------------------------------------------//
	private static void OnMusicLoaded( Object assigned, WrapAssignDelegate wd ) {
	//----------------------------------------------------------//
		if( assigned == null ) 
			return;

		// The null check after the cast covers a destroyed Unity object, which compares equal to
		// null.
		AudioClip ac = (AudioClip)assigned;
		if( ac == null ) 
			return;

		AudioDataWrap awd = (AudioDataWrap)wd.m_Params;
		
		// Every existing music object starts fading out. Its current volume is first truncated to
		// two decimals, for example 0.4567 becomes 45 and then 0.45.
		GameObject[] gos = GameObject.FindGameObjectsWithTag( "audio" );
		foreach( GameObject go in gos ) {
			AudioOnGameObject go_audio = go.GetComponent< AudioOnGameObject >();
			go_audio.SetCustomVolume( ((int)( (float)go_audio.audio.volume * 100 ))/100f );
			go_audio.StartFadeOut();
		}
		
		
		GameObject goA = new GameObject( "Audio: " + ac.name );
		AudioOnGameObject goA_audio = goA.AddComponent< AudioOnGameObject >();
		// The new object is tagged only after the search above, so it is not faded out along with
		// the old tracks.
		goA.tag = "audio";
		
		AudioSource audioS = goA.AddComponent<AudioSource>();
		audioS.clip = ac;
		audioS.volume = GetFxVolume() / 100;
		audioS.Play(); //... play the song we've just added	
		
		if( awd.dlg != null ) {
			awd.dlg( audioS, null );
		}
		
		// The saved position applies only when fromPosition is set and ClipPositions has an entry
		// for this clip name. Otherwise playback starts at 0.
		if( awd.fromPosition && audioS.clip != null && ClipPositions.ContainsKey( audioS.clip.name ) ) {
			audioS.time = ClipPositions[ ac.name ];
		} else {
			audioS.time = 0f;
		}
		
		audioS.loop = awd.loop;
		// FadeAlpha is the target level, the music volume scaled to 0–1. The source starts at 0
		// and plays at the custom volume set next.
		FadeAlpha = MusicVolume / 100;
		audioS.volume = 0f;
		audioS.Play(); //... play the song we've just added
		goA_audio.SetCustomVolume( awd.volume );
		
		//----------//
		if( !UsePathList ) {
			// The FadeInMusic coroutine is started by name on Instance, and only when UsePathList
			// is off.
			Instance.StartCoroutine( "FadeInMusic", goA );
		}
	} //    end OnMusicLoaded
	
	
	//----------------------------------------------------------//
	IEnumerator FadeInMusic( GameObject go ) {
	//----------------------------------------------------------//
		yield return 0;
		// One frame is skipped first; a music object destroyed in that frame ends the coroutine.
		if( go == null )
			yield break;

		int i = 0;
		// The loop changes no volume itself. It polls each frame until the source volume equals
		// FadeAlpha or the object is gone, and gives up after 100 frames.
		while ( go != null && go.audio != null && go.audio.volume != FadeAlpha  ) {
			yield return new WaitForEndOfFrame();
			i++;
			if( i > 100 ) {
				break;
			}
		}
		yield break;
	} //    end FadeInMusic

	//----------------------------------------------------------//
	public static UnityEngine.Texture2D LoadTextureAsync( string name, string url, bool from_web, WrapAssignDelegate wclb ) {
	//----------------------------------------------------------//

		//----------//
		StartObjectLoad( new ResourceEntry{ key = url, assign = wclb, name = name} );

		//----------//
		return GetPlaceholderTexture();
	} //    end LoadTextureAsync

	//----------------------------------------------------------//
	public static UnityEngine.Texture2D LoadTextureAsync( string name, string url, bool from_web, bool unloaded ) {
	//----------------------------------------------------------//
		UnityEngine.Texture2D txr = GetPlaceholderTexture();

		//----------//
		StartObjectLoad( new ResourceEntry{ asset = txr, key = url} );

		//----------//
		return txr;
	} //    end LoadTextureAsync

	//----------------------------------------------------------//
	public static UnityEngine.Material LoadMaterialAsync( string url, bool unloaded ) {
	//----------------------------------------------------------//
		return ResourceHandler.CreateMaterial( UnityEngine.Shader.Find( "introsh" ) );
	} //    end LoadMaterialAsync

	//----------------------------------------------------------//
	public static UnityEngine.TextAsset LoadTextAssetAsync( string name, string url, out bool use_res, WrapAssignDelegate wclb ) {
	//----------------------------------------------------------//
		UnityEngine.TextAsset txr = null;
		
		// use_res is always false here, and the asset is null, so the text arrives only through
		// the callback.
		use_res	= false;
		StartObjectLoad( new ResourceEntry{ asset = txr, key = url, assign = wclb, name = name} );
		//----------//
		return txr;
	} //    end LoadTextAssetAsync

	//----------------------------------------------------------//
	public static AudioClip LoadAudioClipAsync( string name, string url, WrapAssignDelegate wclb ) {
	//----------------------------------------------------------//
		AudioClip txr = null;
		
		StartObjectLoad( new ResourceEntry{ asset = txr, key = url, assign = wclb, name = name} );

		// Always returns null; the clip reaches the caller only through wclb.
		return txr;
	} //    end LoadAudioClipAsync

	//----------------------------------------------------------//
	public static GameObject LoadGameObjectAsync( string name, string url, WrapAssignDelegate wclb, out bool use_rez ) {
	//----------------------------------------------------------//
		use_rez	= false;
		ResourceEntry wl = new ResourceEntry{ asset = null, key = url, assign = wclb, name = name};
		// Entries are flagged by default. The flag is cleared only when the callback carries a
		// ScreenRegistration whose inner delegate has parameters that are not a PlaceholderState.
		wl.isFlagged = true;
		if( wclb != null && wclb.m_Params != null ) {
			// When m_Params is set it must be a ScreenRegistration; any other type makes this cast
			// throw.
			ScreenRegistration sp = (ScreenRegistration)wclb.m_Params;
			if( sp != null && sp.m_WD != null && sp.m_WD.m_Params != null && !(sp.m_WD.m_Params is PlaceholderState ) ) {
				wl.isFlagged = false;
			}
		}

		//----------//
		StartObjectLoad( wl );

		// Always null; the loaded object reaches the caller through the callback.
		return null;
	} //    end LoadGameObjectAsync


	//----------------------------------------------------------//
	public static Font LoadFontAsync( string name, string url, WrapAssignDelegate wclb, out bool use_rez ) {
	//----------------------------------------------------------//
		use_rez	= false;
		ResourceEntry wl = new ResourceEntry
		{ asset = null, key = url, assign = wclb, name = name}; 
		StartObjectLoad( wl );
		// Returns null; the font reaches the caller through the callback.
		return null;
	} //    end LoadFontAsync

	//----------------------------------------------------------//
	private static void StartObjectLoad( ResourceEntry lw ) {
	//----------------------------------------------------------//
		if( Instance != null ) {
			// With no World instance, no coroutine starts and the request is dropped, so the
			// callback never runs.
			Instance.StartCoroutine( "ObjectLoadAsync", lw );
		}
	} //    end StartObjectLoad
	
	//----------------------------------------------------------//
	private void OnApplicationPause(bool pause) {
	//----------------------------------------------------------//
		if( !pause && !ServerHandler.isOffline ) {
			// Returning from pause while online marks the locale as ready again.
			IsLocaleReady = true;
		}
		// A purchase started before the pause shows a success dialog once, and then the flag is
		// cleared.
		if( IsPurchaseActive ) {
			Dlg.ShowDialogWindowNGUI( new WrapWndParams{ IconName = "ib_success", Message = Locale.GetText( 1319 ), Caption = Locale.GetText( 1320 ), sound = EDialogSound.ui_positive, WindowId = 1320 } );
			IsPurchaseActive = false;
		}

		if( UseDebugLog )
			Debug.Log( "=====================================   OnApplicationPause =========================================" );
		// Focus and pause events both make sure a ScreenHandler component exists before screens
		// are used.
		EnsureScreenHandler();
		
		//----------//
		if( m_UsePause ) {
			if( !pause ) {
				// On resume, a pending notification whose first '^' field is "-1" opens the arena
				// unless it is already showing.
				string sss = NotificationPlugin.GetActiveNotification();

				if( sss != string.Empty ) {
					string[] data = sss.Split( new char[]{ '^' } );
					
					if( data.Length > 0 ) {
						if( data[ 0 ] == "-1" && GetCurrentScreen() != EScreenID.arena ) {
							AssignScreenSimple( EScreenID.arena );
						}					
					}
				}
			} else {
				// On pause, a blank packet is queued only when no resource load is in progress and
				// the debug overlay is on.
				if( !ResourceHandler.IsLoading && IsDebugOverlayOn ) {
					Packet packet = new BlankPacket();
					ServerHandler.QueuePacket( packet );
				}
			}
		} else {
			// When m_UsePause is off, pausing quits the app, unless a reward is pending.
			if( IsRewardPending ) {
				return;
			}
			Application.Quit();
		}
	} //    end OnApplicationPause
	
	
	
	//----------------------------------------------------------//
	private void OnApplicationFocus(bool focus) {
	//----------------------------------------------------------//
		EnsureScreenHandler();
	} //    end OnApplicationFocus
	
	
	//----------------------------------------------------------//
	private void EnsureScreenHandler() {
	//----------------------------------------------------------//
		
		if( ScreenHandler == null ) {
			// The component is added to this World's own GameObject only when the reference is
			// null.
			ScreenHandler = gameObject.AddComponent< ScreenHandler >(); 
		}
	} //    end EnsureScreenHandler
	
	
	//----------------------------------------------------------//
	internal static EBuildings GetBuildingForScreen(EScreenID id)	{
	//----------------------------------------------------------//
		if( ScreenBuildingMap == null || ScreenBuildingMap.Count == 0 ) {
			// An empty or missing map triggers a full reload from BuildData, which also rebuilds
			// BuildingDataMap.
			LoadBuildingData();
		}
		
		if( ScreenBuildingMap.ContainsKey( id ) ) {
			return ScreenBuildingMap[ id ];
		}
		//--------------------------------//
		return EBuildings.invalid;
	} //    end GetBuildingForScreen
	
	
	//----------------------------------------------------------//
	internal static EScreenID GetScreenForBuilding( string bld )	{
	//----------------------------------------------------------//
		if( ScreenBuildingMap == null || ScreenBuildingMap.Count == 0 ) {
			LoadBuildingData();
		}
		
		// A linear search compares the enum's name with the given string and returns the first
		// match, or init if none matches.
		foreach( KeyValuePair< EScreenID, EBuildings > kvp in ScreenBuildingMap ) {
			if( kvp.Value.ToString() == bld ) {
				return kvp.Key;
			}
		}
		//--------------------------------//
		return EScreenID.init;
	} //    end GetScreenForBuilding
	
	
	//----------------------------------------------------------//
	internal static EScreenID GetScreenForBuildingType( EBuildings bld ) {
	//----------------------------------------------------------//

		return GetScreenForBuilding( bld.ToString() );
	} //    end GetScreenForBuildingType
	
	
	//----------------------------------------------------------//
	internal static string GetBuildingEntryName( EBuildings bd, int lvl) {
	//----------------------------------------------------------//
		if( BuildingDataMap == null || BuildingDataMap.Count == 0 ) {
			LoadBuildingData();
		}
		if( !BuildingDataMap.ContainsKey( bd ) ) {
			return string.Empty;
		}
		//--------------------------------//
		if( BuildingDataMap[ bd ].m_EntryNames.Length <= lvl ) {
			if( BuildingDataMap[ bd ].m_EntryNames.Length != 0 ) {
				string temp = BuildingDataMap[ bd ].m_EntryNames[ BuildingDataMap[ bd ].m_EntryNames.Length - 1 ];
				return temp;
			} else {
				return string.Empty;
			}

		}
		//--------------------------------//
		return BuildingDataMap[ bd ].m_EntryNames[ lvl ];
	} //    end GetBuildingEntryName
	
	
	//----------------------------------------------------------//
	private static void LoadBuildingData() {
	//----------------------------------------------------------//
		ScreenBuildingMap = new Dictionary< EScreenID, EBuildings >();
		// Both maps are replaced before parsing. If a line fails, they stay partly filled.
		BuildingDataMap = new Dictionary< EBuildings, BuildingData >();
		//----------//
		TextAsset data = (TextAsset)ResourceHandler.Load( "BuildData" );
		// Splitting on both CR and LF with empty entries removed yields one record per line for
		// CRLF or LF files.
		string[] squares = data.text.Split( "\r\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries );
		for( int i = 0; i < squares.Length; i++ ) {
			BuildingData sqData = new BuildingData();
			sqData.Load( squares[ i ] );
			
			// Add throws on a repeated screen or building type, so each line must have a unique
			// screen and building.
			ScreenBuildingMap.Add( sqData.m_screen, sqData.m_TypeBuild );
			BuildingDataMap.Add( sqData.m_TypeBuild, sqData );
		}
	} //    end LoadBuildingData



	//----------------------------------------------------------//
	internal static bool HasGoogleAccount() {
	//----------------------------------------------------------//

		//----------//
		string google = string.Empty;



		// Java interop via UnityPlayer and AccountManager, so this needs an Android runtime.
		AndroidJavaClass amClass = new AndroidJavaClass( "android.accounts.AccountManager" );
		AndroidJavaClass upClass = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		
			AndroidJavaObject activity = upClass.GetStatic< AndroidJavaObject >( "currentActivity" );
			AndroidJavaObject ctx      = activity.Call< AndroidJavaObject >("getApplication");
			AndroidJavaObject accountManager = amClass.CallStatic< AndroidJavaObject >("get", ctx );
			AndroidJavaObject accountsA		 = accountManager.Call< AndroidJavaObject >("getAccountsByType", new object[]{ "com.google" } );
			AndroidJavaObject[] accounts     = AndroidJNIHelper.ConvertFromJNIArray< AndroidJavaObject[] >(accountsA.GetRawObject());

			// Only the first Google account is read; the method returns true when its name is not
			// empty.
			if( accounts.Length > 0 ) {
				google = accounts[ 0 ].Get< string >( "name" );
			}
		//----------//
		upClass.Dispose();
		amClass.Dispose();		
		return google != string.Empty;
	} //    end HasGoogleAccount

	//----------------------//
}; //    end World
//----------------------//
