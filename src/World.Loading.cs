/*
 * Coroutines on World that download locale text and asset bundles with WWW, stage and unpack
 * resource packs into the cache directory, drive progress bars, and wait for objects or states
 * before invoking callbacks. LoadByLink shares the static DataRecordMap so that concurrent
 * requests for one name download once and the others are queued as waiters. loadResources starts
 * LoadByLink by name and polls the link's Status until it changes. unpackResources then works on
 * the files staged under the "arch" folder of the cache. After a successful unpack it writes the
 * last-update file, which LoadByLink deletes when a download fails on mounted storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class World : MonoBehaviour
{
	/// <summary>
	/// Downloads text from the link and, on success, parses it into a new map that replaces the
	/// current locales before the view is refreshed; on error it only logs. The query is disposed
	/// on both paths.
	/// </summary>
	IEnumerator loadLocaleByLink( object source )
	{
		string link = ( string )source;
		WWW query = new WWW( link );

		yield return query;

		if ( query.error == null )
		{
			Dictionary<int, string>	m_locales	= new Dictionary<int, string>();

			Locale.InitLocaleWeb( query.text, m_locales );
			Locale.UpdateLocales( m_locales );
			UpdateLocale();
		}
		else 
		{
			Debug.LogError(" LoadLocaleByLink error ------------------------   " + query.error + " " + link );
		}
		query.Dispose();

		yield return 0;
	}

	/// <summary>
	/// Marks the entry as processing, waits in 0.01s steps, then marks it done. The number of waits
	/// is min(|Cost|, 9): for Cost 3, steps 1, 2 and 3 each wait and step 4 exceeds 3 and breaks;
	/// Cost 0 breaks at once with no wait.
	/// </summary>
	IEnumerator	AnimateRewardChange( object target )
	{
		if ( target != null && target is RewardEntry )
		{
			RewardEntry	progressItem	= ( RewardEntry )target;

			progressItem.Reward	= LoadStage.process;

			int	pulseCount		= 1;
			// The sign is removed again by Mathf.Abs below, so only the magnitude of Cost affects
			// the count.
			int	pulseDirection	= progressItem.Cost >= 0 ? 1 : -1;

			while ( pulseCount < 10 )
			{
				int	pulseStep	= pulseDirection * pulseCount;

				if ( Mathf.Abs( pulseStep ) > Mathf.Abs( progressItem.Cost ) )
					break;

				pulseCount++;

				yield return new WaitForSeconds( 0.01f );
			}

			progressItem.Reward	= LoadStage.done;
		}

		yield return 0;
	}

	IEnumerator	WaitForNews( NewsData loader )
	{
		// Polls once a second until the user is logged in or the loader is already shown.
		while ( !IsLoggedIn && !loader.IsShown() )
		{
			yield return new WaitForSeconds( 1f );
		}

		if ( loader != null )
			loader.Show();

		yield return 0;
	}

	/// <summary>
	/// First request for a name registers an empty waiter list and downloads. A later unflagged
	/// request for the same name is marked isRequired, appended to that list and skips the
	/// download. Flagged entries bypass the map on entry.
	/// </summary>
	public static IEnumerator	LoadByLink( object source )
	{
		WWW				query	= null;
		ResourceEntry	data	= ( ResourceEntry )source;

		// This is a global Unity caching setting and is changed on every call, not only for this
		// request.
		Caching.expirationDelay = 0;

		if ( !data.isFlagged )
		{
			if ( DataRecordMap.ContainsKey( data.name ) )
			{
				data.isRequired = true;
				( DataRecordMap[ data.name ] ).Add( data );
				
				yield return 0;
			}
			else
				DataRecordMap.Add( data.name, new List<ResourceEntry>() );
		}
			
		if ( !data.isRequired )
		{
			query = new WWW( data.key );

			if ( query != null )
			{
				// Only reported here; the coroutine still waits for the query below.
				if ( query.error != null )
				{
					ErrorReporter.SentFormattedMSG("Error: m_query.error != null 0 ******************" + query.error, String.Empty);
				}

				yield return query;

				if ( query.isDone )
				{
					if ( query.error == null )
					{
						// Wrapped entries get the image written into the Texture2D already held in
						// data.asset. In that case, and when the bundle or its main asset is null,
						// no callback runs and the map entry stays, so later requests for the name
						// keep queuing as waiters.
						if ( data.isWrapped )
							query.LoadImageIntoTexture( (Texture2D)data.asset );
						else
						if ( query.assetBundle != null && query.assetBundle.mainAsset != null )
						{
							// Prefabs carrying a UIAtlas are used as loaded, other prefabs are
							// instantiated. Unload(false) frees the bundle but keeps the objects
							// already loaded from it.
							if (query.assetBundle.mainAsset.GetType() == typeof(GameObject))
							{
								GameObject go = (GameObject)query.assetBundle.mainAsset;
								
								if ( go.GetComponent< UIAtlas >() == null )
									data.asset = Instantiate( go );
								else
									data.asset = go;
								
								query.assetBundle.Unload( false );
								
								// Renaming to the requested name drops the "(Clone)" suffix
								// Instantiate adds.
								data.asset.name = data.name;
								
								if ( data.assign != null && data.assign.Callback != null )
									data.assign.Callback( data.asset, data.assign );
								
								// Waiters are looked up by the requested name. Each gets
								// the same asset and its own callback, then the entry is removed
								// so a later request downloads again.
								if ( DataRecordMap.ContainsKey( data.name ) )
								{
									List<ResourceEntry>	l	= DataRecordMap[ data.name ];

									for ( int v = 0; v < l.Count; v++ )
									{
										l[ v ].asset = data.asset;
										if ( l[ v ].assign != null && l[ v ].assign.Callback != null)
											l[ v ].assign.Callback( data.asset, l[ v ].assign );
									}

									DataRecordMap.Remove( data.name );
								}
							}
							else
							{
								// Non-GameObject main assets are loaded by name, registered with
								// ResourceHandler.AddKept, and then fanned out to the requester
								// and waiters just like prefabs.
								UnityEngine.Object obj =	query.assetBundle.Load( query.assetBundle.mainAsset.name );

								if(obj==null)
								  ErrorReporter.SentFormattedMSG("obj==null : "+query.assetBundle.mainAsset.name, StackTraceUtility.ExtractStackTrace());

								ResourceHandler.AddKept( obj );

								query.assetBundle.Unload( false );

								if (data.assign != null && data.assign.Callback != null)
									data.assign.Callback(obj, data.assign);
								
								if (DataRecordMap.ContainsKey(data.name))
								{
									List<ResourceEntry>	l	= DataRecordMap[data.name];
									
									for (int v = 0; v < l.Count; v++)
									{
										l[v].asset = obj;
										if (l[ v ].assign != null && l[ v ].assign.Callback != null)
											l[ v ].assign.Callback(obj, l[ v ].assign );
									}
									
									DataRecordMap.Remove(data.name);
								}
							}
						}
					}
					else
						{
							// Removing the entry lets a later request download again; waiters
							// already queued get no callback.
							if ( !data.isFlagged )
								DataRecordMap.Remove( data.name );

							if( IsExternalStorage() && !IsStorageMounted() )
							{
								WrapWndParams	q	= new WrapWndParams();
							
								q.IconName = "ib_notice";
								q.Message = Locale.GetText(1452);
								q.Caption = Locale.GetText(1453);
								q.sound = EDialogSound.ui_negative;
					
								Dlg.ShowDialogWindowNGUI( q );
								
								data = null;
							
								query.Dispose();
								query = null;
				
								yield break;
							}else
							{
								// Deletes the last-update file that unpackResources writes after a
								// successful unpack, then shows the same dialog as the unmounted
								// case.
								string  resFile = ResourcesProc.GetCachedDirectory() + "/" + ResourcesProc.GetLastUpdateFileName();
								
								if(File.Exists(resFile))
								  File.Delete(resFile);
								
					        	WrapWndParams	q	= new WrapWndParams();
							
								q.IconName = "ib_notice";
								q.Message = Locale.GetText(1452);
								q.Caption = Locale.GetText(1453);
								q.sound = EDialogSound.ui_negative;
					
								Dlg.ShowDialogWindowNGUI( q );
					            
								data = null;
								query.Dispose();
								query = null;
				
					            yield break;
							}
							
						}
				}
				
				data = null;

				query.Dispose();
				query = null;
			}
		}
		
		yield return 0;
	}

	IEnumerator	WaitForTutorialObject( object target )
	{
		// Polls by name every 0.05s with no timeout, then hands the found object to the callback.
		WrapAssignDelegate	assignDelegate	= ( WrapAssignDelegate )target;
		GameObject			foundObject		= null;

		while ( foundObject == null )
		{
			foundObject = GameObject.Find( ScreenOptions.TutorialObjectName() );

			yield return new WaitForSeconds( 0.05f );
		}

		if ( assignDelegate != null && assignDelegate.Callback != null )
			assignDelegate.Callback( foundObject, assignDelegate );

		yield return 0;
	}

	IEnumerator	UnloadUnusedAssets()
	{
		// The flag doubles as a reentry guard: a call made while it is set does nothing, and it is
		// cleared only after the unload finishes.
		if (!ScreenBase.m_LockDlg)
		{
		    ScreenBase.m_LockDlg = true;

		if (World.UseDebugLog)
		    Debug.LogWarning("####################################   UnloadUnUsed @@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");

		AsyncOperation	ao	= UnityEngine.Resources.UnloadUnusedAssets();

		yield return ao;
		ScreenBase.m_LockDlg = false;

		yield return 0;
		}
	}

	/// <summary>
	/// Fetches each link in order and keeps the highest version parsed from the first path segment
	/// of the links. A link is taken from TryLoadPackFile when it succeeds; otherwise it is
	/// downloaded through LoadByLink with retries. A stop from save errors or exhausted retries
	/// abandons all remaining links.
	/// </summary>
	IEnumerator	loadResources( object target )
	{
		string	m_cachedDirectory	= ResourcesProc.GetCachedDirectory() + "/";
		string	m_catalog			= m_cachedDirectory + "/arch/";

		WrapData	data	= ( WrapData )target;

		data.ProgressBar.SetMaxValue( data.Links.Count );
		data.ProgressBar.SetValue( 0 );
		
		float	totalDownloaded		= 0;
		
		// Integer division to whole MiB: 5,500,000 bytes gives 5, and anything under 1 MiB gives
		// 0, which clears the custom text below.
		int		finalResSize		= data.Total/(1024*1024);
		yield return new WaitForSeconds( 0.01f );
		
		// The default of -1 makes the first run store the version; later runs store it only if it
		// is higher.
		int		m_lastVersion		= PlayerPrefs.GetInt( "LastVersion", -1 );
		uint	m_maxError			= uint.MinValue;

		bool	m_newDataLoaded		= false;
		
		for ( int v = 0; v < data.Links.Count; v++ )
		{
			string			m_rLink = ( string )data.Links[ v ];
			
			string[]		m_vSplit		= m_rLink.Split( "/"[ 0 ] );
			
			if ( m_vSplit.Length > 0 )
			{
				uint		m_hash	= VersionProcess.ParseVersion( m_vSplit[ 0 ] );

				m_maxError			= m_hash > m_maxError ? m_hash : m_maxError;
			}

			data.Progress = finalResSize;
			
			WrapLinkData	wldata	= new WrapLinkData( data, 1.0f, m_rLink, m_catalog, new EventHandler( OnPackLoaded ) );
			
			wldata.Status				= AssetLoadState.begin;

				if ( TryLoadPackFile( m_catalog, m_rLink, ref totalDownloaded, finalResSize, v, data ) )
				{
					// totalDownloaded is filled by TryLoadPackFile through ref. It is added to
					// Speed only while not loading, then reset for the next link.
					if ( !data.IsLoading )
						wldata.Owner.Speed += totalDownloaded;

					totalDownloaded	= 0;
					
					data.ProgressBar.SetMaxValue( data.Links.Count );
					data.ProgressBar.SetValue( v );
					
					if ( finalResSize == 0 )
						data.ProgressBar.SetCustomText( string.Empty );
					else
						data.ProgressBar.SetCustomText( ( ( int )wldata.Owner.Speed ).ToString() + "/" + finalResSize.ToString() + " Mb" );

					m_newDataLoaded = true;
				}
				else
				{
					// Set on every link, so OnPackLoaded at the end depends only on the last link
					// processed.
					m_newDataLoaded = false;
					
					// Each load_error takes one, and the stop happens once it goes below zero, so
					// four attempts in all. check_error retries without counting.
					int					m_cTimes	= 3;
					bool				in_while	= false;

					while ( wldata.Status != AssetLoadState.loaded && !in_while )
					{
						StartCoroutine( "LoadByLink", wldata );

						while ( wldata.Status == AssetLoadState.begin )
						{
							yield return new WaitForSeconds( 0.05f );
						}

						switch ( wldata.Status )
						{
							case AssetLoadState.loaded:
								data.IsLoading	= false;
								in_while		= false;
								break;
								
							case AssetLoadState.save_error:
								m_cTimes		= -1;
								in_while		= true;
								ShowNotEnoughSpaceDialog();
								break;
								
							case AssetLoadState.check_error:
								break;
								
							case AssetLoadState.load_error:
								--m_cTimes;
								break;
						}
						
						if ( wldata.Status == AssetLoadState.load_error && m_cTimes < 0 )
						{
							in_while			= true;
							ShowInternetProblem( wldata );
							break;
						}
					}

					if ( in_while )
						break;
				}
		}
		
		if ( m_lastVersion < m_maxError )
			PlayerPrefs.SetInt( "LastVersion", ( int )m_maxError );

		if ( m_newDataLoaded )
			OnPackLoaded( data, null );
		
		yield return new WaitForSeconds( 0.1f );

		yield return 0;
	}

	/// <summary>
	/// Unpacks staged files and reports per-file failures without stopping. Cleanup, Completed and
	/// the 100% display run whether or not every file succeeded.
	/// </summary>
	IEnumerator	unpackResources( WrapData data )
	{
		bool	retval	= true;

		Dictionary<DirectoryInfo, string> directoryMap = new Dictionary<DirectoryInfo, string>(); // список словарей, с которых удаляем лишние папки

		string	m_cachedDirectory	= ResourcesProc.GetCachedDirectory() + "/";
		string	m_catalog			= m_cachedDirectory + "/arch/";

		data.ProgressBar.SetMaxValue( data.Links.Count );
		data.ProgressBar.SetValue( 0 );
		data.ProgressBar.SetCustomText( "0%" );
		
		yield return new WaitForSeconds( 0.05f );
		
		for ( int v = 0; v < data.Links.Count; v++ )
		{
			string	m_rLink	= ( string )data.Links[ v ];
			
			string	m_ext	= Path.GetExtension( m_rLink );
			
			// A ".txt" link containing "list_bundles" matches both flags and is copied twice. A
			// ".pak" bundle list is copied but not extracted.
			bool	m_isList		= m_ext == ".txt";
			bool	m_isListBundle	= m_rLink.Contains( "list_bundles" );

			bool	m_isAsset		= m_ext == ".pak" && !m_isListBundle;
			
			string	m_dir			= Path.GetDirectoryName( m_catalog + "/" + m_rLink );
			
			try
			{
				// в скаченных файликах'асвт бандл'си заархивированы выделяем
				if ( !Directory.Exists( m_dir ) )
					Directory.CreateDirectory( m_dir );
				
				if ( m_isAsset )
				{
					string	m_archive	= m_catalog + "/" + m_rLink;

					using ( FileStream fs = new FileStream( m_archive, FileMode.Open ) )
					{
						BundleArch.ExtractFromStream( fs, m_cachedDirectory );
						fs.Close();
						fs.Dispose();
					}

					File.Delete( m_archive );
				}
				
				if ( m_isListBundle )
				{
					string	m_from	= m_catalog + "/" + m_rLink;
					
					if ( File.Exists( m_from ) )
						File.Copy( m_from, m_cachedDirectory + "/list_bundles.u3d", true );
				}

				if ( m_isList )
				{
					// The copy is named by the second segment: "a/b.txt" gives "b.txt", and
					// "a/b/c.txt" gives "b". A link without '/' throws and lands in the catch.
					string[]	m_split	= m_rLink.Split( "/"[ 0 ] );

					string		m_from	= m_catalog + "/" + m_rLink;
					
					if ( File.Exists( m_from ) )
						File.Copy( m_from, m_cachedDirectory + "/" + m_split[ 1 ], true );
				}
			}
			catch ( Exception exc )
			{
				string		m_delete	= m_catalog + "/" + m_rLink;

				if ( File.Exists( m_delete ) )
					File.Delete( m_delete );

				if ( World.UseDebugLog )
					Debug.LogError(" <<<<<<<<<<<<<<<<<<<<<<<<<  ERROR : >>>>>>>>>>>>>>>>>>>>>>>>>>>>> " + exc.Message + " " + exc.StackTrace);

				ErrorReporter.SentFormattedMSG( exc.Message, exc.StackTrace );
				ShowDiskSpaceDialog( PendingBonusCount * 2 );

				retval	= false;
			}

			data.ProgressBar.SetValue( v );
			
			int	all	= data.Links.Count;

			// Uses v before it advances, so four links show 0, 25, 50 and 75%; 100% is set only
			// after the loop.
			data.ProgressBar.SetCustomText( ( v * 100 / all ).ToString() + "%" );
			
			yield return new WaitForSeconds( 0.02f );;
		}
		
		if (retval)
		{
			// The last-update file is written only when no file failed.
			if ( data.Description != String.Empty )
			{
				using ( FileStream fs_time = new FileStream( m_cachedDirectory + ResourcesProc.GetLastUpdateFileName(), FileMode.Create ) )
				{
					using ( StreamWriter wList = new StreamWriter( fs_time ) )
					{
						wList.WriteLine( data.Description );
						wList.Flush();
					}
				}
			}
			else
			{
				if ( World.UseDebugLog )
					Debug.LogError("e.m_time empty!!!!!!!!!!!!!!!!!!!!!");

				ErrorReporter.SentFormattedMSG( "e.m_time empty ", StackTraceUtility.ExtractStackTrace() );
			}
		}
		
		Instance.UnloadUnUsed();

		foreach ( KeyValuePair<DirectoryInfo, string> entry in directoryMap )
		{
			if ( Directory.Exists( entry.Key.FullName ) )
				Directory.Delete( entry.Key.FullName, true );
		}

		// The staging folder is removed even after failures; a delete error is only reported.
		try
		{
			if ( Directory.Exists( m_catalog ) )
				Directory.Delete( m_catalog, true );
		}
		catch ( Exception exc )
		{
			ErrorReporter.SentFormattedMSG( "delete dir " + exc.Message, String.Empty );
		}

		directoryMap.Clear();

		if ( World.UseDebugLog )
			Debug.Log("RESOURCES LOADED!  ==  " + retval);

		if ( data.Completed != null )
			data.Completed( null, null );
		
		data.ProgressBar.SetValue( data.ProgressBar.MaxValue );
		data.ProgressBar.SetCustomText( "100%" );

		yield return new WaitForSeconds( 0.5f );

		yield return 0;
	}

	IEnumerator	DownloadNewProgress( WrapLinkData link )
	{
		int	tempProgress = 0;
		
		if ( link.Owner.ProgressBar != null )
		{
			tempProgress				= link.Owner.ProgressBar.Value;
			link.Owner.ProgressBar.MaxValue	= 100;
		}

		while ( !link.Download.isDone && link.Download.error == null )
		{
			if ( link.Owner.ProgressBar != null )
			{
				// Adds the scaled percentage to the starting value: start 20, coefficient 0.5 and
				// progress 0.4 give 20 + 20 = 40.
				link.Owner.ProgressBar.Value = tempProgress + ( int )( link.Coefficient * link.Download.progress * 100 );
			}
			
			yield return new WaitForSeconds( 0.03f );

			// On error the message is kept in Label and the download is disposed before leaving.
			if ( link.Download.error != null )
			{
				link.Label = link.Download.error;
				link.Download.Dispose();
				break;
			}
		}

		yield return 0;
	}
}
