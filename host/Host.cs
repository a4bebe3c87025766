// The engine host's part: builds the boot scene, runs the frame loop and takes typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Host
{
	// Builds the boot scene's objects and wires World's fields, as the scene file does in the engine.
	public static void Boot(string dataPath, string userPath, string newYearStart = "12.01.2026", string newYearFinish = "01.15.2027", string channel = "web")
	{
		Engine.Init(dataPath, userPath);
		// The launch channel a web page or launcher hands the player: on web players log in by mail and password.
		StartupScreen.AuthType = channel;

		// The world comes first, so that at the end the screens go before it and the camera.
		GameObject world = new GameObject("world");
		world.SetActive(false);

		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographic = true;
		camera.AddComponent<Camera2D>();
		camera.AddComponent<UICamera>();
		// The battle's clips send their events to the main camera's controller.
		camera.AddComponent<AnimationEventController>();

		GameObject root = new GameObject("UIRoot");
		root.AddComponent<UIRoot>();
		GameObject anchor = Child(root, "Anchor");

		GameObject transition = Child(root, "Transition");
		transition.AddComponent<BoxCollider>();
		transition.AddComponent<UISprite>();
		transition.AddComponent<TransitionHandler>();

		GameObject tooltip = Child(root, "Tooltip");
		Child(tooltip, "Label").AddComponent<UILabel>();
		tooltip.AddComponent<TooltipHandler>();

		GameObject spinner = Child(root, "Spinner");
		spinner.AddComponent<SpinnerHandler>();

		// The label that shows the server's environment (e.g. "test"), hidden until the config names one.
		GameObject environment = Child(root, "Environment");
		Child(environment, "Label").AddComponent<UILabel>();
		environment.SetActive(false);

		GameObject font = Child(root, "HeroFont");
		font.AddComponent<UIFont>();

		world.AddComponent<BoxCollider>();
		World w = world.AddComponent<World>();
		Set(w, "m_UIAnchor", anchor);
		Set(w, "m_UIRoot", root);
		Set(w, "m_SpinnerHandler", spinner.GetComponent<SpinnerHandler>());
		Set(w, "m_HeroFont", font.transform);
		Set(w, "m_Transition", transition.transform);
		Set(w, "Tooltip", tooltip.transform);
		Set(w, "m_Environment", environment.transform);
		// The scene's back table: where Back leads from a screen with no history behind it (as after a start on that screen).
		w.m_ScreenCurrLastPair = Back(EScreenID.village, EScreenID.arena, EScreenID.mansion, EScreenID.tavern, EScreenID.merchant, EScreenID.market,
				EScreenID.guard, EScreenID.inf_board, EScreenID.hero, EScreenID.shrooms, EScreenID.cave, EScreenID.fair, EScreenID.forge_village, EScreenID.chat)
			.Concat(Back(EScreenID.mansion, EScreenID.tower, EScreenID.cage, EScreenID.stable, EScreenID.road, EScreenID.wall, EScreenID.golden_mine,
				EScreenID.gold_treasury, EScreenID.shrooms_treasury, EScreenID.landscape, EScreenID.treasury))
			.Concat(Back(EScreenID.tavern, EScreenID.bartender, EScreenID.suspicious_stranger, EScreenID.slot_mashine))
			.Concat(Back(EScreenID.cave, EScreenID.alchemy_room, EScreenID.tower_defence))
			.Concat(Back(EScreenID.alchemy_room, EScreenID.alchemy, EScreenID.alchemy_cauld))
			.Concat(Back(EScreenID.fair, EScreenID.fair_games, EScreenID.fair_challenges))
			.Concat(Back(EScreenID.hero, EScreenID.hero_edit)).Concat(Back(EScreenID.craft_hero, EScreenID.intro))
			.Concat(Back(EScreenID.forge_village, EScreenID.forge_village_rent, EScreenID.forge_village_forger, EScreenID.forge_village_stithy))
			.Concat(Back(EScreenID.forge_village_rent, EScreenID.game_forge_ore, EScreenID.game_forge_metal)).ToArray();
		ServerHandler server = world.AddComponent<ServerHandler>();
		Set(server, "m_IntervalUpdate", 120);
		// Simulated time waits while a request is out and its reply has not come back.
		FieldInfo sending = typeof(ServerHandler).GetField("IS_COMM_SEND_NOW", BindingFlags.Instance | BindingFlags.NonPublic);
		FieldInfo replies = typeof(ServerHandler).GetField("page_loaded", BindingFlags.Static | BindingFlags.NonPublic);
		Engine.Busy = () => (bool)sending.GetValue(server) && ((System.Collections.ICollection)replies.GetValue(null)).Count == 0;
		// The scene's holidays, read by World in Awake (dates month.day.year): New Year puts Santa over the village;
		// the dragon's, out of date, is the village dragon once the dragon has come.
		w.holidays = new List<Holiday> { Holiday(world, "new_year", newYearStart, newYearFinish, "HolidaySanta"), Holiday(world, "dragon", "01.01.2000", "01.02.2000", "DragonVillage") };
		world.SetActive(true);
	}

	static Holiday Holiday(GameObject world, string name, string start, string finish, string prefab)
	{
		HolidayScreenHandler handler = Child(world, name).AddComponent<HolidayScreenHandler>();
		handler.HolidayScreens = new List<HolidayScreen> { new HolidayScreen { screenID = EScreenID.village,
			prefabs = new List<PrefabData> { new PrefabData { parentPrefab = "VillagePanorama", prefabName = prefab } } } };
		return new Holiday { Name = name, DateStartStr = start, DateFinishStr = finish, holidayHandler = handler };
	}

	// Back from each of these screens leads to that one.
	static IEnumerable<ScreenCurrLastPair> Back(EScreenID last, params EScreenID[] screens)
	{
		return screens.Select(current => new ScreenCurrLastPair { m_ScreenCurr = current, m_ScreenLast = last });
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	// Runs one typed command; returns false on quit.
	public static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		switch (words[0])
		{
			case "send":
				GameObject target = words.Length > 2 ? GameObject.Find(words[1]) : null;
				if (target == null)
				{
					output.WriteLine("no such object");
					break;
				}
				string[] message = words[2].Split(' ', 2);
				// A pointer's press or click on a disabled button (its collider off) reaches nothing.
				if ((message[0] == "OnClick" || message[0] == "OnPress") && target.GetComponent<Collider>() != null && !target.GetComponent<Collider>().enabled)
				{
					output.WriteLine("disabled");
					break;
				}
				// The pointer is on the object a press, click or hover reaches; a drag moves it by "x,y" or onto the object named.
				if (message[0] == "OnClick" || message[0] == "OnDoubleClick" || (message[0] == "OnPress" || message[0] == "OnHover") && words[2].EndsWith(" true"))
					Engine.Point(ScreenPoint(target));
				if (message[0] == "OnDrag" && message.Length > 1)
				{
					GameObject onto = GameObject.Find(message[1]);
					string[] xy = message[1].Split(',');
					Vector3 to = onto != null ? ScreenPoint(onto) : Input.mousePosition + new Vector3(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture), 0f);
					Vector2 delta = to - Input.mousePosition;
					Engine.Point(to);
					target.SendMessage("OnDrag", delta);
				}
				else if (message.Length > 1)
					target.SendMessage(message[0], Argument(target, message[0], message[1]));
				else
					target.SendMessage(message[0]);
				Engine.Step();
				break;
			case "type":
				UIInput input = words.Length > 1 && GameObject.Find(words[1]) != null ? GameObject.Find(words[1]).GetComponent<UIInput>() : null;
				if (input == null)
				{
					output.WriteLine("no such input");
					break;
				}
				input.text = words.Length > 2 ? words[2] : string.Empty;
				Engine.Step();
				break;
			case "key":
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				Engine.Step();
				break;
			case "wait":
				Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "show":
				output.Write(Show());
				break;
			case "quit":
				Engine.Quit();
				break;
			default:
				output.WriteLine("commands: send <object> <message> [argument], type <object> <text>, key <KeyCode>, wait <seconds>, show, quit");
				break;
		}
		return !Engine.IsQuitting;
	}

	// Where an object stands on the screen: its collider's centre, else its position.
	static Vector3 ScreenPoint(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		Vector3 p = Camera.main.WorldToScreenPoint(c != null ? c.bounds.center : go.transform.position);
		return new Vector3(p.x, p.y, 0f);
	}

	// A typed argument as the receiving method takes it (true/false, a number, an enum name), else as text.
	static object Argument(GameObject target, string method, string text)
	{
		foreach (MonoBehaviour c in Array.FindAll(target.GetComponentsInChildren<MonoBehaviour>(true), b => b.gameObject == target))
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] p = m.GetParameters();
				if (m.Name == method && p.Length == 1 && p[0].ParameterType != typeof(string) && (p[0].ParameterType.IsPrimitive || p[0].ParameterType.IsEnum))
					return p[0].ParameterType.IsEnum ? Enum.Parse(p[0].ParameterType, text) : Convert.ChangeType(text, p[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
			}
		return text;
	}

	// The screen: the active objects as an indented tree, with each widget's state.
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject root in Engine.Roots)
			Show(root, 0, text);
		return text.ToString();
	}

	static void Show(GameObject go, int depth, StringBuilder text)
	{
		if (!go.activeSelf)
			return;
		text.Append(' ', depth * 2).Append(go.name);
		UILabel label = go.GetComponent<UILabel>();
		if (label != null)
			text.Append(" label=\"").Append(label.text).Append('"');
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
			text.Append(" sprite=").Append(sprite.spriteName);
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null)
			text.Append(" slider=").Append(slider.sliderValue.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		UICheckbox checkbox = go.GetComponent<UICheckbox>();
		if (checkbox != null)
			text.Append(checkbox.isChecked ? " checked" : " unchecked");
		UIInput input = go.GetComponent<UIInput>();
		if (input != null)
			text.Append(" input=\"").Append(input.text).Append('"');
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled)
			text.Append(" disabled");
		text.AppendLine();
		for (int i = 0; i < go.transform.childCount; i++)
			Show(go.transform.GetChild(i).gameObject, depth + 1, text);
	}

	public static void Main(string[] args)
	{
		string dataPath = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
		Boot(dataPath, args.Length > 1 ? args[1] : null, channel: args.Length > 2 ? args[2] : "web");
		Engine.Run(1f);
		string line;
		while ((line = Console.ReadLine()) != null && Execute(line, Console.Out))
		{
		}
		if (!Engine.IsQuitting)
			Engine.Quit();
	}
}
