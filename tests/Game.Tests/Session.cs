using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServerStub;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the game as the host joins it, against the server stand-in on a free loopback port.
public sealed class Session : IDisposable
{
	public readonly GameServerStub.GameServer Server = new GameServerStub.GameServer();
	readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public Session()
	{
		ResetStatics();
		Server.Start(0);
		Copy(Path.Combine(Repository(), "Resources"), Path.Combine(data, "Resources"));
		// The server address is a setting: the shipped config file (its version kept), written again with the game's own code.
		Engine.Init(data);
		GameConfig config = GameConfig.Read();
		config.Hosts["local"] = Server.Host;
		config.SaveForGame();
		Start();
	}

	// Starts (or restarts) the game with the prefs left by the last run in that folder, on the launch channel given;
	// the New Year holiday is out of date unless its window is given.
	public void Start(string prefs = "PlayerData", string newYearStart = "01.01.2000", string newYearFinish = "01.02.2000", string channel = "web")
	{
		Host.Boot(data, Path.Combine(data, prefs), newYearStart, newYearFinish, channel);
		Run("wait 5");
	}

	// The player quits (Back twice) and starts the game again: the saved account logs in.
	public void Restart()
	{
		Run("key Escape", "key Escape", "wait 1");
		Start();
	}

	// A new player skips the intro, registers on hero creation, makes an elf with a generated name and lands in the village,
	// where the tutorial starts: unless it is wanted, the pane's close button and Yes skip it.
	public void NewHero(string mail = "anna@mail.test", string password = "secret12", bool tutorial = false)
	{
		Run("key Escape", "wait 1", "send ButtonLogin OnClick", "send TabRegister OnClick", "type InputMail " + mail, "type InputPass " + password,
			"send ButtonRegister OnClick", "wait 3", "send Elf OnClick", "send BTN_Random OnClick", "wait 2",
			"send ButtonDone OnClick", "wait 2", "send ButtonNameOk OnClick", "wait 5");
		if (!tutorial)
			Run("send GUITutorPane/ButtonClose OnClick", "wait 1", "send GUIDialog/Buttons/Button1 OnClick", "wait 2");
	}

	// Another player on the server.
	public Account Other(string name, int level = 5)
	{
		Account a = Server.State.NewAccount("other");
		a.Name = name;
		a.Race = 2;
		Server.State.MakeHero(a);
		a.Level = level;
		return a;
	}

	// An item of the catalogue put in the hero's bag.
	public static Dictionary<string, object> Give(Account hero, ServerState state, string category, int entry)
	{
		Dictionary<string, object> item = state.NewItem(category, ServerState.Catalogue[category][entry]);
		hero.Items.Add(item);
		return item;
	}

	// Two clicks within a second: the handlers' double click.
	public static string[] DoubleClick(string slot)
	{
		return new[] { "send " + slot + " OnClick", "send " + slot + " OnClick", "wait 1" };
	}

	// A press held past the drag time, a drag onto the object named and the release there: the drop finds its target by its ray.
	public static string[] Drag(string from, string to)
	{
		return new[] { "send " + from + " OnPress true", "wait 1", "send " + from + " OnDrag " + to, "wait 0.1", "send " + from + " OnPress false", "wait 1" };
	}

	public string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
			Host.Execute(command, output);
		return output.ToString();
	}

	public string Screen => Host.Show();

	// Each session is a new start of the program: the game's static state begins anew, as in a new process
	// (types holding readonly statics keep theirs).
	static void ResetStatics()
	{
		foreach (Type type in typeof(World).Assembly.GetTypes())
		{
			FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (type.ContainsGenericParameters || Array.Exists(fields, f => f.IsInitOnly))
				continue;
			foreach (FieldInfo field in fields)
				if (!field.IsLiteral)
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer != null)
			{
				// Reflection does not run a static constructor twice; a call from IL does.
				System.Reflection.Emit.DynamicMethod rerun = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
				System.Reflection.Emit.ILGenerator il = rerun.GetILGenerator();
				il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
				il.Emit(System.Reflection.Emit.OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
	}

	// The checkout this file was built from.
	static string Repository([System.Runtime.CompilerServices.CallerFilePath] string source = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", ".."));
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from))
			File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
		foreach (string dir in Directory.GetDirectories(from))
			Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
	}

	public void Dispose()
	{
		if (!Engine.IsQuitting)
			Engine.Quit();
		Server.Stop();
		Directory.Delete(data, true);
	}
}
