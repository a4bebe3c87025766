using System;
using System.IO;
using System.Reflection;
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
		Server.Start(0);
		Copy(Path.Combine(Repository(), "Resources"), Path.Combine(data, "Resources"));
		// The server address is a setting: the config file, written with the game's own save code.
		Engine.Init(data);
		GameConfig config = (GameConfig)Activator.CreateInstance(typeof(GameConfig), true);
		config.m_Debug = true;
		config.ActiveHost = "local";
		config.Hosts["local"] = Server.Host;
		config.SaveForGame();
		Start();
	}

	// Starts (or restarts) the game with the prefs left by the last run in that folder.
	public void Start(string prefs = "PlayerData")
	{
		Host.Boot(data, Path.Combine(data, prefs));
		Run("wait 5");
	}

	// A new player registers on hero creation, makes an elf with a generated name and lands in the village.
	public void NewHero(string mail = "anna@mail.test", string password = "secret12")
	{
		Run("send ButtonLogin OnClick", "send TabRegister OnClick", "type InputMail " + mail, "type InputPass " + password,
			"send ButtonRegister OnClick", "wait 3", "send Elf OnClick", "send BTN_Random OnClick", "wait 2",
			"send ButtonDone OnClick", "wait 2", "send ButtonNameOk OnClick", "wait 5");
	}

	public string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
			Host.Execute(command, output);
		return output.ToString();
	}

	public string Screen => Host.Show();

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
