// The host: starts the servers stand-in, builds the first scene (GameMainObject, the main UIPanel, the GUI Camera),
// runs the engine stand-in's frame loop and feeds it the commands of an input script.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using UnityEngine;

/*
 * dotnet run --project example -- --scenario FILE --script FILE [--country FY|TW|TWT|CH|CHT|CHL|JP|JPT] [--channel NAME] [--data DIR]
 *
 * The country defaults to $GAME_COUNTRY, else to GameMainObject's own default (FY); the channel (GameMainObject.Channels,
 * read in CH, CHT and CHL) to $GAME_CHANNEL, else to NULL. The patch server takes a free
 * port; the game server listens on the port connection.xml names. Every run starts from a fresh folder for
 * PlayerPrefs and the download cache, unless --data names a folder to keep them in (a device's storage: the next
 * start with the same folder finds what the last one saved and downloaded; the patch server then takes its default
 * port, 8080, as the cache knows a pack by its address).
 *
 * Script, one command a line (# starts a comment):
 *   tap NAME[#N]          tap the N-th (from 1) active object named NAME, as UICamera sends a touch
 *   type NAME[#N] TEXT    type TEXT into the input field NAME and submit it
 *   drag NAME[#N] DX DY   swipe on the N-th active object named NAME: pressed, moved by (DX, DY) pixels, let go
 *   key KEYCODE           press a key (Escape: the back key) during the next frame
 *   wait SECONDS          run the frame loop for SECONDS, in real time
 *   show                  print every active object holding a label, sprite, checkbox or input, with its state
 * After tap, type and key the game settles for a few frames. The frame loop keeps to real time (a frame lasts at
 * least its simulated step), so the wall clock the game reads (DateTime.Now, as PlayerParams.CanClickBtn does)
 * moves as the simulated one does: a script's waits are a user's waits.
 */
public static class Example
{
	const string Usage = "usage: dotnet run --project example -- --scenario FILE --script FILE [--country FY|TW|TWT|CH|CHT|CHL|JP|JPT] [--channel NAME] [--data DIR]";

	// Frames run after a tap, a typed text or a key, so that the game and the servers answer it.
	const int SettleFrames = 10;

	// The real time the next frame is due at: the frame loop keeps to real time.
	static readonly Stopwatch s_RealTime = Stopwatch.StartNew();
	static TimeSpan s_NextFrame;

	static GameMainObject.Country s_Country;
	static GameMainObject.Channels s_Channel;
	static int s_Failures;

	public static int Main(string[] args)
	{
		string scenario = null, script = null, data = null;
		string country = Environment.GetEnvironmentVariable("GAME_COUNTRY");
		string channel = Environment.GetEnvironmentVariable("GAME_CHANNEL");
		for (int i = 0; i < args.Length; i++)
		{
			// Every option takes the next argument as its value. An option given last has none and
			// falls to the usage message, as does any unknown option.
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (value == null ? "" : args[i++])
			{
				case "--scenario": scenario = value; break;
				case "--script": script = value; break;
				case "--country": country = value; break;
				case "--channel": channel = value; break;
				case "--data": data = value; break;
				default: Console.Error.WriteLine(Usage); return 2;
			}
		}
		if (scenario == null || script == null)
		{
			Console.Error.WriteLine(Usage);
			return 2;
		}
		// With no country and no $GAME_COUNTRY, s_Country keeps its default and GameMainObject is
		// then given that default.
		if (!string.IsNullOrEmpty(country) && !Enum.TryParse(country, true, out s_Country))
		{
			Console.Error.WriteLine("unknown country " + country + "; " + Usage);
			return 2;
		}
		if (!string.IsNullOrEmpty(channel) && !Enum.TryParse(channel, true, out s_Channel))
		{
			Console.Error.WriteLine("unknown channel " + channel + "; " + Usage);
			return 2;
		}
		string[] lines = File.ReadAllLines(script, Encoding.UTF8);

		string root = FindRoot();
		string patchRoot = Path.Combine(root, "002_Assets", "Data");
		// the download cache is kept by address: starts that keep their data keep the patch server's default port
		int patchPort = data != null ? Servers.DefaultPatchPort : FreePort();
		bool keepData = data != null;
		if (!keepData)
			data = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);

		// PatchSettings: WWWResLoader.SetWWWURL points at the patch server through these (only the last part of a path counts there)
		Environment.SetEnvironmentVariable("GAME_PATCH_URL", "http://127.0.0.1:" + patchPort + "/ests/res/Android/");
		Environment.SetEnvironmentVariable("GAME_FRONTSTART_URL", "http://127.0.0.1:" + patchPort + "/connection/");
		Servers.Start(patchPort, patchRoot, GamePort(patchRoot), scenario);
		Console.WriteLine("[host] country " + s_Country + ", channel " + s_Channel + ", patch server on 127.0.0.1:" + patchPort + ", data " + data);
		try
		{
			Host.PersistentDataPath = data;
			Host.ResourcesPath = Path.Combine(root, "001_Assets", "src", "Assets", "Resources");
			Host.Reset();
			// A level load rebuilds the first scene from scratch, after Host.Reset has cleared the
			// previous one.
			Host.LoadLevel = level => BuildScene();
			BuildScene();

			// Once the game quits, the rest of the script is not run.
			for (int n = 0; n < lines.Length && !Host.QuitRequested; n++)
			{
				string line = lines[n].Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				Console.WriteLine("[host] > " + line);
				if (!Run(line))
				{
					s_Failures++;
					// n is zero-based; the message counts lines from 1.
					Console.WriteLine("[host] ! " + Path.GetFileName(script) + ":" + (n + 1) + ": " + line + " failed");
				}
			}
			if (Host.QuitRequested)
				Console.WriteLine("[host] the game quit");
		}
		finally
		{
			// Runs even when a command throws. A folder that cannot be deleted is left behind
			// rather than hiding the run's result.
			Servers.Stop();
			if (!keepData)
				try { Directory.Delete(data, true); } catch (IOException) { }
		}
		// the run ends as the app does when it quits: the game's own threads (WWWResLoader's table loader) end with it
		Console.Out.Flush();
		// Environment.Exit does not return. The return below only satisfies the compiler.
		Environment.Exit(s_Failures == 0 ? 0 : 1);
		return 1;
	}

	// The first scene: the GUI camera with the main panel under it, and GameMainObject with its helpers, whose
	// serialized fields are set before it wakes (the object wakes once it is activated).
	static void BuildScene()
	{
		GameObject uiRoot = new GameObject("UI Root");
		GameObject cameraObj = new GameObject("Camera");
		cameraObj.transform.parent = uiRoot.transform;
		Camera camera = cameraObj.AddComponent<Camera>();
		cameraObj.AddComponent<UICamera>();
		GameObject panelObj = new GameObject("Panel");
		panelObj.transform.parent = cameraObj.transform;
		UIPanel panel = panelObj.AddComponent<UIPanel>();

		GameObject main = new GameObject("GameMainObject");
		main.SetActive(false);
		GameMainObject game = main.AddComponent<GameMainObject>();
		game.m_Country = s_Country;
		game.m_Channels = s_Channel;
		game.m_MainPanel = panel;
		game.m_MainGUICamera = camera;
		main.AddComponent<DataLoadManager>();
		main.AddComponent<SoundManager>();
		main.AddComponent<WWWResLoader>();
		main.SetActive(true);
	}

	static bool Run(string line)
	{
		// At most three parts, so the TEXT of type keeps its inner spaces. drag splits its third
		// part again into DX and DY.
		string[] parts = line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string command = parts[0];
		string arg = parts.Length > 1 ? parts[1] : null;
		switch (command)
		{
			case "tap":
			{
				GameObject go = arg == null ? null : Find(arg);
				if (go == null || !UICamera.Tap(go))
					return false;
				Settle();
				return true;
			}
			case "type":
			{
				GameObject go = arg == null ? null : Find(arg);
				// GetComponents, so an object without a UIInput is not given one.
				Component[] inputs = go == null ? new Component[0] : go.GetComponents(typeof(UIInput));
				if (inputs.Length == 0)
					return false;
				((UIInput)inputs[0]).Type(parts.Length > 2 ? parts[2] : "");
				Settle();
				return true;
			}
			case "drag":
			{
				GameObject go = arg == null ? null : Find(arg);
				string[] xy = parts.Length > 2 ? parts[2].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
				float dx, dy;
				if (go == null || xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
					|| !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy) || !UICamera.Drag(go, new Vector2(dx, dy)))
					return false;
				Settle();
				return true;
			}
			case "key":
			{
				KeyCode key;
				if (arg == null || !Enum.TryParse(arg, true, out key))
					return false;
				Host.PressKey(key);
				Settle();
				return true;
			}
			case "wait":
			{
				float seconds;
				if (arg == null || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					return false;
				// Seconds become whole frames, rounded. With a step of 0.02 s, "wait 1" runs 50
				// frames, and a wait under half a step runs none.
				int frames = (int)Math.Round(seconds / Host.FrameStep);
				for (int i = 0; i < frames && !Host.QuitRequested; i++)
					Frame();
				return true;
			}
			case "show":
				Show();
				return true;
			default:
				return false;
		}
	}

	// One frame, once its real time has come and the servers have answered what was sent to them: the same script
	// gives the same run. Real time between frames is at least the simulated step (a slow frame is not made up for).
	static void Frame()
	{
		TimeSpan now = s_RealTime.Elapsed;
		// A frame that ran late resets the schedule to now, so the next frame is a full step later
		// and no frames are rushed to catch up.
		if (s_NextFrame > now)
			Thread.Sleep(s_NextFrame - now);
		else
			s_NextFrame = now;
		s_NextFrame += TimeSpan.FromSeconds(Host.FrameStep);
		// The game server has answered everything sent so far before the game steps. This keeps
		// runs repeatable.
		if (Servers.Game != null)
			Servers.Game.WaitIdle();
		Host.Step();
	}

	static void Settle()
	{
		for (int i = 0; i < SettleFrames && !Host.QuitRequested; i++)
			Frame();
	}

	// NAME or NAME#N: the N-th active object of that name, depth first from the scene's roots.
	static GameObject Find(string spec)
	{
		string name = spec;
		int n = 1;
		int hash = spec.LastIndexOf('#');
		// hash > 0 keeps a name that starts with '#' whole. NumberStyles.None rejects signs and
		// spaces.
		if (hash > 0 && int.TryParse(spec.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out n))
			name = spec.Substring(0, hash);
		else
			n = 1;
		foreach (GameObject go in Host.AllObjects())
		{
			// Only active objects of that name count. "NAME#0" decrements past zero and finds
			// nothing.
			if (go.name == name && go.activeInHierarchy && --n == 0)
				return go;
		}
		return null;
	}

	// GetComponents, not GetComponent: asking a placeholder for a component would add one.
	static T First<T>(GameObject go) where T : Component
	{
		Component[] found = go.GetComponents(typeof(T));
		return found.Length > 0 ? (T)found[0] : null;
	}

	static void Show()
	{
		Console.WriteLine("[host] ---- screen at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s ----");
		foreach (GameObject go in Host.AllObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			List<string> state = new List<string>();
			UILabel label = First<UILabel>(go);
			// Empty labels are left out.
			if (label != null && label.text.Length > 0)
				state.Add(Quote(label.text));
			UISprite sprite = First<UISprite>(go);
			if (sprite != null && sprite.atlas != null && !string.IsNullOrEmpty(sprite.spriteName)) // a sprite without atlas draws nothing
				state.Add("sprite=" + sprite.spriteName);
			// Fill is shown only for a sprite that is not full.
			if (sprite != null && sprite.fillAmount != 1f)
				state.Add("fill=" + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
			UICheckbox checkbox = First<UICheckbox>(go);
			if (checkbox != null)
				state.Add(checkbox.isChecked ? "[x]" : "[ ]");
			UIInput input = First<UIInput>(go);
			if (input != null)
				state.Add("input=" + Quote(input.text));
			UIEventListener listener = First<UIEventListener>(go);
			if ((listener != null && listener.onClick != null) || First<UIButtonMessage>(go) != null)
				state.Add("(tap)");
			if (state.Count > 0)
				Console.WriteLine("  " + PathOf(go) + "  " + string.Join(" ", state));
		}
		Console.WriteLine("[host] ----");
	}

	static string PathOf(GameObject go)
	{
		List<string> names = new List<string>();
		for (Transform t = go.transform; t != null; t = t.parent)
			names.Add(t.name);
		names.Reverse();
		return string.Join("/", names);
	}

	static string Quote(string text)
	{
		// Line breaks become \n so that each object prints on one line. Longer texts are cut at
		// 100 characters.
		text = text.Replace("\r", "").Replace("\n", "\\n");
		if (text.Length > 100)
			text = text.Substring(0, 100) + "...";
		return "\"" + text + "\"";
	}

	// The checkout's root: the folder holding Game.slnx, from the working folder or the program's folder up.
	static string FindRoot()
	{
		// The working folder is searched first, then the program's folder, each up to its root.
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				if (File.Exists(Path.Combine(d.FullName, "Game.slnx")))
					return d.FullName;
			}
		}
		throw new DirectoryNotFoundException("Game.slnx not found above " + Directory.GetCurrentDirectory());
	}

	// The game server's port: the one connection.xml gives the game (its first row).
	static int GamePort(string patchRoot)
	{
		// First throws when connection.xml has no row. int.Parse throws when the attribute is
		// missing or not a number.
		XElement row = XDocument.Load(Path.Combine(patchRoot, "connection.xml")).Root.Elements("row").First();
		return int.Parse((string)row.Attribute("connection_port"), CultureInfo.InvariantCulture);
	}

	static int FreePort()
	{
		// Port 0 lets the system pick a free port, which is read back before the listener is
		// stopped.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
