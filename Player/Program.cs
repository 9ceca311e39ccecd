// The start: does Unity's part for the game. Builds the scenes, runs frames and reads one command a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Player
{
	/// <summary>
	/// The first entry is what Start loads. The load command accepts exactly these names, case
	/// included.
	/// </summary>
	public static readonly string[] Levels = { "PlayMovie", "CI", "Map", "Stage-Basic", "Intro", "WebServer" };

	/// <summary>
	/// Runs Start once, then hands each line of standard input to Command until ReadLine returns
	/// null at end of input, so a file of commands can be piped in.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) Command(line);
	}

	/// <summary>
	/// Engine is given the builder and level list before the first Load. AddResources runs before
	/// any scene is built, and one Frame then runs the first scene.
	/// </summary>
	public static void Start()
	{
		Engine.SceneBuilder = Scenes.Build;
		Engine.Levels = Levels;
		Scenes.AddResources();
		Engine.Load(Levels[0]);
		Engine.Frame();
	}

	public static void Command(string line)
	{
		line = line.Trim();
		// Splits at the first space only: "click Btn (OK)" gives verb "click" and arg "Btn (OK)".
		// A line of spaces trims to "" and matches the empty case.
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch (verb)
		{
			case "": break;
			case "load":
				if (!Levels.Contains(arg)) { Console.WriteLine("load: no scene " + arg); break; }
				Application.LoadLevel(arg);
				Engine.Frame();
				break;
			case "stage":
				int stage;
				// Accepts 1 to Scenes.Stages (60), so "stage 0", "stage 61" and "stage x" print
				// the range. The number is stored in StageMain.m_nSelStage before Stage-Basic is
				// loaded.
				if (!int.TryParse(arg, out stage) || stage < 1 || stage > Scenes.Stages) { Console.WriteLine("stage: 1 to " + Scenes.Stages); break; }
				StageMain.m_nSelStage = stage;
				Application.LoadLevel("Stage-Basic");
				Engine.Frame();
				break;
			case "click":
				Click(arg);
				break;
			case "press":
				GameObject pressed = GameObject.Find(arg);
				if (pressed == null) { Console.WriteLine("press: nothing named " + arg); break; }
				// OnPress(true) goes only to objects with a UIButtonMessage. A frame runs either
				// way.
				if (pressed.GetComponent<UIButtonMessage>() != null) pressed.SendMessage("OnPress", true);
				Engine.Frame();
				break;
			case "release":
				Engine.MouseUp();
				break;
			case "key":
				KeyCode key;
				// The name must match a KeyCode member's case, as in "key Escape".
				if (!Enum.TryParse(arg, out key)) { Console.WriteLine("key: no key " + arg); break; }
				Engine.Key(key);
				break;
			case "wait":
				float seconds;
				// Invariant culture makes "0.2" read as 0.2 seconds under any locale.
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { Console.WriteLine("wait: seconds"); break; }
				Engine.Run(seconds);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + verb + " (load, stage, click, press, release, key, wait, show)");
				break;
		}
		// a scene loaded at the end of the command's last frame starts, as it has by the time a user looks
		if (Engine.LoadedFrame == Time.frameCount) Engine.Frame();
	}

	// a click reaches an object's button, or else the OnGUI button with that text
	static void Click(string name)
	{
		GameObject obj = GameObject.Find(name);
		if (obj == null)
		{
			if (!Engine.GuiClick(name)) Console.WriteLine("click: nothing named " + name);
			else Engine.Run(0.1f);   // its requests are answered and shown
			return;
		}
		BoxCollider box = obj.GetComponent<BoxCollider>();
		UIImageButton image = obj.GetComponent<UIImageButton>();
		// A missing BoxCollider or UIImageButton does not block the click. Only a missing
		// UIButtonMessage, a disabled collider or an image button with isEnabled false does, and a
		// frame runs in both branches.
		if (obj.GetComponent<UIButtonMessage>() == null || (box != null && !box.enabled) || (image != null && !image.isEnabled))
			Console.WriteLine("click: " + name + " does not respond");
		else obj.SendMessage("OnClick");
		Engine.Frame();
	}

	static void Show()
	{
		// Sliders print to two decimals (0.5 as "0.50") and sprites only when named "Ball-...".
		// Every list keeps objects active in the hierarchy.
		Console.WriteLine("-- " + Engine.LoadedLevel);
		foreach (UILabel label in Object.FindObjectsOfTypeIncludingAssets(typeof(UILabel)))
			if (label.gameObject.activeInHierarchy) Console.WriteLine(label.name + ": " + label.text);
		foreach (UISlider slider in Object.FindObjectsOfTypeIncludingAssets(typeof(UISlider)))
			if (slider.gameObject.activeInHierarchy) Console.WriteLine(slider.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
		foreach (UISprite sprite in Object.FindObjectsOfTypeIncludingAssets(typeof(UISprite)))
			if (sprite.name.StartsWith("Ball-") && sprite.gameObject.activeInHierarchy) Console.WriteLine(sprite.name + ": " + sprite.spriteName);
		GameObject popups = GameObject.Find("Popup");
		// The null test is in the loop condition, so a scene without Popup prints nothing here.
		for (int i = 0; popups != null && i < popups.transform.childCount; i++)
			if (popups.transform.GetChild(i).gameObject.activeInHierarchy) Console.WriteLine("Popup: " + popups.transform.GetChild(i).name);
		// an obstacle is named by its ball's index; one that is breaking no longer takes clicks
		GameTypeNormalNBlock game = (GameTypeNormalNBlock)Object.FindObjectOfType(typeof(GameTypeNormalNBlock));
		foreach (string kind in new[] { "Bubble", "Bug", "Leaf" })
		{
			// Reads the private arrays m_BubbleBlock, m_BugBlock and m_LeafBlock by reflection.
			// Outside a stage, game is null and the loop gets an empty array.
			GameObject[] blocks = game == null ? null : (GameObject[])typeof(GameTypeNormalNBlock).GetField("m_" + kind + "Block", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
			foreach (GameObject block in blocks ?? new GameObject[0])
				if (block != null && block.GetComponent<BoxCollider>().enabled) Console.WriteLine("Obstacle " + block.name + ": " + kind);
		}
	}
}
