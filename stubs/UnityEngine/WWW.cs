// Part of the stand-in for the Unity engine: downloads over HttpClient (file:// read from disk), forms and asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	// The request runs on the thread pool; its result is taken over on the game thread when isDone is read.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		internal static readonly List<WWW> pending = new List<WWW>();
		readonly Task<(byte[], string)> request;
		byte[] data = new byte[0];
		string errorText;
		bool finished;
		AssetBundle bundle;

		public string url { get; }

		public WWW(string url) : this(url, null)
		{
		}

		// With a form: POST as application/x-www-form-urlencoded; without: GET.
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			request = Fetch(url, form);
			pending.Add(this);
		}

		static async Task<(byte[], string)> Fetch(string url, WWWForm form)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
					return (await File.ReadAllBytesAsync(uri.LocalPath), null);
				using (HttpResponseMessage reply = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields)))
					return (await reply.Content.ReadAsByteArrayAsync(), reply.IsSuccessStatusCode ? null : (int)reply.StatusCode + " " + reply.ReasonPhrase);
			}
			catch (Exception e)
			{
				return (new byte[0], e.Message);
			}
		}

		public bool isDone
		{
			get
			{
				if (!finished && request.IsCompleted)
				{
					(data, errorText) = request.Result;
					finished = true;
					pending.Remove(this);
				}
				return finished;
			}
		}

		public float progress => isDone ? 1f : 0f;
		public string error => isDone ? errorText : null;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => isDone ? Encoding.UTF8.GetString(data).TrimStart('\uFEFF') : "";
		public AssetBundle assetBundle => bundle ?? (bundle = isDone && errorText == null ? AssetBundle.Read(data, url) : null);

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (isDone && errorText == null)
				tex.LoadImage(data);
		}

		public void Dispose()
		{
			pending.Remove(this);
		}

		// Waits (for real) until every pending request has its reply, or the timeout passes.
		internal static void AwaitPending(TimeSpan timeout)
		{
			Task[] tasks = pending.Select(w => (Task)w.request).ToArray();
			if (tasks.Length > 0)
				Task.WaitAll(tasks, timeout);
			pending.RemoveAll(w => w.request.IsCompleted);
		}
	}

	// A bundle file is a view (see ViewLoader): its root is the main asset. A first line "!Type name" makes a
	// blank asset of that engine type instead (a texture, a sound...).
	public class AssetBundle : Object
	{
		Object main;

		internal static AssetBundle Read(byte[] data, string source)
		{
			string[] lines = Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
			string first = lines.FirstOrDefault(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")) ?? "";
			Object main;
			if (first.StartsWith("!"))
			{
				string[] parts = first.Substring(1).Split(' ');
				main = Resources.Placeholder(typeof(Object).Assembly.GetType("UnityEngine." + parts[0], true), new byte[0]);
				main.name = parts.Length > 1 ? parts[1] : Path.GetFileNameWithoutExtension(source);
			}
			else
				main = ViewLoader.Parse(lines, source);
			return new AssetBundle { main = main, name = main.name };
		}

		public Object mainAsset => main;

		public Object Load(string name)
		{
			return main != null && string.Equals(main.name, name, StringComparison.OrdinalIgnoreCase) ? main : null;
		}

		// With true the loaded assets go too; either way the bundle's data is released.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				Engine.DestroyNow(main);
			main = null;
		}
	}
}
