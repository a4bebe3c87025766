/*
 * Holds localized strings by integer id for the current language, with an English table as
 * fallback. InitLocale loads the English table once, replaces the current table with the bundled
 * file for the language's short name when that file exists, and then merges a cached file from
 * disk over it. GetText tries the current table first, then English, and otherwise returns a
 * marker or empty text. Both parsers read records written as id;{"text"}, and a record's text may
 * span several lines.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using UnityEngine;

public static class Locale
{
	private static Dictionary<int, string> m_local_data = new Dictionary<int, string>();
	private static Dictionary<int, string> m_default_en_locales = new Dictionary<int, string>();
	private static bool initLocale = false;
	private static string url = string.Empty;
	internal static readonly LocaleKeys I = new LocaleKeys();
	/// <summary>
	/// Holds a value that is cast to SystemLanguage and SystemLanguageShort to name the language
	/// and its files.
	/// </summary>
	internal static int _locale = 30;

	internal static int m_Locale
	{
		get { return _locale; }
		set {
			bool changed = _locale != value;
			_locale = value;
			// Reloads when the value changes, and also for an unchanged value as long as no cached
			// file has loaded yet.
			if ( changed || !initLocale ) {
				InitLocale();
			}
		}
	}

	public static string GetCurrentLocale()
	{
		return ((SystemLanguage)m_Locale).ToString();
	}

	public static int GetCurrentLocaleInt()
	{
		return m_Locale;
	}

	public static string GetCurrentLocaleShortDescription()
	{
		string text = ((SystemLanguageShort)m_Locale).ToString();
		return text;
	}

	public static Dictionary<int, string> GetSupportedLocale()
	{
		return GetSupportedLocale(0);
	}

	private static void OnLoadedLocleLst(UnityEngine.Object assigned, WrapAssignDelegate wd)
	{
	}

	public static void InitLocaleForWeb(string text)
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		InitLocaleWeb(text, dictionary);
		UpdateLocales(dictionary);
	}

	/// <summary>
	/// Keys are the five listed language values shifted by startIndex, and the values are their
	/// SystemLanguage names. For example, startIndex 100 gives key 110 for value 10.
	/// </summary>
	public static Dictionary<int, string> GetSupportedLocale(int startIndex)
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(startIndex + 10, ((SystemLanguage)10).ToString());
		dictionary.Add(startIndex + 30, ((SystemLanguage)30).ToString());
		dictionary.Add(startIndex + 6, ((SystemLanguage)6).ToString());
		dictionary.Add(startIndex + 15, ((SystemLanguage)15).ToString());
		dictionary.Add(startIndex + 27, ((SystemLanguage)27).ToString());
		return dictionary;
	}

	/// <summary>
	/// Counts consecutive ids from lowId that exist in the current table, stopping at the first gap
	/// or when upId is reached. With ids 5, 6 and 7 present, (5, 100) returns 3 and (5, 7) returns
	/// 2.
	/// </summary>
	public static int GetCountInRange(int lowId, int upId)
	{
		int num = lowId;
		int num2 = 0;
		while ( m_local_data.ContainsKey(num) ) {
			num++;
			num2++;
			if ( num >= upId ) {
				break;
			}
		}
		return num2;
	}

	/// <summary>
	/// The parameter url hides the static field. On any exception this reports the error and
	/// returns false, and dic keeps whatever records were added before the failure. Unlike
	/// InitLocaleWeb, it does not clear dic first.
	/// </summary>
	internal static bool Load(string url, Dictionary<int, string> dic)
	{
		bool result;
		try {
			string text = string.Empty;
			using ( FileStream fileStream = new FileStream(url, FileMode.Open) )
			using ( StreamReader streamReader = new StreamReader(fileStream) ) {
				bool flag = true;
				string text2 = string.Empty;
				int num = 0;
				while ( (text = streamReader.ReadLine()) != null ) {
					// While waiting for a new record, lines without ';' are skipped. If the text
					// before ';' is not an integer, the rest of the line still goes into the
					// pending record under the previous id.
					if ( flag ) {
						int num2 = text.IndexOf(';');
						if ( num2 == -1 ) {
							continue;
						}
						string text3 = text.Substring(0, num2);
						text = text.Remove(0, num2 + 1);
						int result2 = 0;
						if ( int.TryParse(text3, out result2) ) {
							num = result2;
							flag = false;
						}
					}
					// A record ends at a line ending in "}. Its lines are joined with no
					// separator, and the leading {" and trailing "} are removed. For example,
					// 12;{"Hello"} stores id 12 as Hello.
					if ( text.EndsWith("\"}") ) {
						text2 += text;
						if ( text2.StartsWith("{\"") ) {
							text2 = text2.Remove(0, 2);
						}
						text2 = text2.Remove(text2.Length - 2, 2);
						// A repeated id overwrites the earlier entry only with non-empty text,
						// while a first occurrence is added even when empty.
						if ( !dic.ContainsKey(num) ) {
							dic.Add(num, text2);
						} else if ( text2 != string.Empty ) {
							dic[num] = text2;
						}
						text2 = string.Empty;
						flag = true;
					} else {
						text2 += text;
					}
				}
			}
			result = true;
		} catch ( Exception ex ) {
			if ( World.UseDebugLog ) {
				Debug.LogError("Error " + ex.Message);
			}
			ErrorReporter.SentFormattedMSG("Error " + ex.Message, "Locale");
			result = false;
		}
		return result;
	}

	public static string GetText(int id)
	{
		// Ids of 0 or below are never looked up.
		if ( id <= 0 ) {
			return string.Empty;
		}
		// initLocale is true only after a cached file has loaded, so without one every call here
		// runs InitLocale again.
		if ( !initLocale ) {
			InitLocale();
		}
		if ( m_local_data.ContainsKey(id) ) {
			// Whitespace-only current text falls back to non-blank English text. When neither is
			// usable, the marker appears only while World.UseDebugLog is set.
			if ( m_local_data[id].Trim() == string.Empty ) {
				if ( m_default_en_locales.ContainsKey(id) && m_default_en_locales[id].Trim() != string.Empty ) {
					return m_default_en_locales[id];
				} else if ( World.UseDebugLog ) {
					return "{NOT TRANSLATED}";
				} else {
					return string.Empty;
				}
			} else {
				return m_local_data[id];
			}
		} else if ( m_default_en_locales.ContainsKey(id) ) {
			if ( m_default_en_locales[id].Trim() == string.Empty ) {
				if ( World.UseDebugLog ) {
					return "{NOT TRANSLATED}";
				} else {
					return string.Empty;
				}
			} else {
				return m_default_en_locales[id];
			}
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Sends a HEAD request. An exception, a missing or unparsable Content-Length, or a length of 0
	/// all give false.
	/// </summary>
	public static bool WebFileExists(string uri)
	{
		long num = -1L;
		WebRequest webRequest = WebRequest.Create(uri);
		webRequest.Method = "HEAD";
		WebResponse webResponse = null;
		try {
			webResponse = webRequest.GetResponse();
		} catch {
			webResponse = null;
		}
		if ( webResponse != null ) {
			long.TryParse(webResponse.Headers.Get("Content-Length"), out num);
			webResponse.Close();
		}
		return num > 0L;
	}

	public static void UpdateLocales(Dictionary<int, string> from)
	{
		UpdateLocales(m_local_data, from);
	}

	/// <summary>
	/// Entries in from overwrite or add to entries in to, including empty values, and keys found
	/// only in to are kept.
	/// </summary>
	public static void UpdateLocales(Dictionary<int, string> to, Dictionary<int, string> from)
	{
		foreach ( KeyValuePair<int, string> keyValuePair in from ) {
			if ( to.ContainsKey(keyValuePair.Key) ) {
				to[keyValuePair.Key] = keyValuePair.Value;
			} else {
				to.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}
	}

	public static void InitLocaleWeb(string text, Dictionary<int, string> dic)
	{
		dic.Clear();
		string text2 = string.Empty;
		bool flag = true;
		string text3 = string.Empty;
		int num = 0;
		// Only \n is replaced before splitting on '$', so a literal $ in the text also splits the
		// line and is dropped, and a \r stays at the end of each piece.
		string text4 = text.Replace("\n", "$");
		string[] array = text4.Split(new char[] { '$' });
		foreach ( string text5 in array ) {
			text2 = text5;
			if ( flag ) {
				int num2 = text2.IndexOf(';');
				if ( num2 == -1 ) {
					continue;
				}
				string text6 = text2.Substring(0, num2);
				text2 = text2.Remove(0, num2 + 1);
				int result = 0;
				if ( int.TryParse(text6, out result) ) {
					num = result;
					flag = false;
				}
			}
			if ( text2.EndsWith("\"}") ) {
				text3 += text2;
				if ( text3.StartsWith("{\"") ) {
					text3 = text3.Remove(0, 2);
				}
				text3 = text3.Remove(text3.Length - 2, 2);
				if ( !dic.ContainsKey(num) ) {
					dic.Add(num, text3);
				} else if ( text3 != string.Empty ) {
					dic[num] = text3;
				}
				text3 = string.Empty;
				flag = true;
			} else {
				text3 += text2;
			}
		}
	}

	public static bool InitLocale()
	{
		// The English table is loaded only while it is still empty.
		if ( m_default_en_locales.Count == 0 ) {
			InitDefaultLocale();
		}
		string currentLocaleShortDescription = GetCurrentLocaleShortDescription();
		TextAsset textAsset = (TextAsset)Resources.Load("screendefault/Locales/" + currentLocaleShortDescription);
		if ( textAsset != null ) {
			Dictionary<int, string> dictionary = new Dictionary<int, string>();
			InitLocaleWeb(textAsset.text, dictionary);
			// The bundled table replaces the current one entirely. Without a bundled file, the
			// previous language's entries stay, and the cached file merges over them.
			m_local_data = dictionary;
		}
		url = ResourcesProc.GetCachedDirectory() + "/" + currentLocaleShortDescription + ".txt";
		// Stays false unless a cached file exists and parses without an exception.
		initLocale = false;
		if ( File.Exists(url) ) {
			Dictionary<int, string> dic = new Dictionary<int, string>();
			initLocale = Load(url, dic);
			if ( initLocale ) {
				// For locale value 10, the cached entries also update the English fallback table.
				if ( m_Locale == 10 ) {
					UpdateLocales(m_default_en_locales, dic);
				}
				UpdateLocales(dic);
			}
		}
		return initLocale;
	}

	private static void InitDefaultLocale()
	{
		TextAsset textAsset = (TextAsset)Resources.Load("screendefault/Locales/en");
		if ( textAsset != null ) {
			InitLocaleWeb(textAsset.text, m_default_en_locales);
		} else {
			Debug.LogError("InitDefaultLocale=null");
		}
	}
}
