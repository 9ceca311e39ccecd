using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// drives the game as the Player does: a fresh engine, the first scene, then Player commands
static class Play
{
	public static void Start()
	{
		// The engine is reset before the call list is cleared and the first scene started, so
		// nothing from the previous test remains.
		Engine.Reset();
		AndroidJavaObject.Calls.Clear();
		Player.Start();
		// Lets the first scene run for 2.5 seconds, so the commands that follow meet a started
		// screen.
		Engine.Run(2.5f);
	}

	// the commands' output, as a user reads it
	public static string Do(params string[] commands)
	{
		return Log(() => { foreach (string c in commands) Player.Command(c); });
	}

	public static string Log(Action action)
	{
		TextWriter before = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Console.Out is restored in finally, so a command that throws still leaves later output
		// uncaptured.
		try { action(); }
		finally { Console.SetOut(before); }
		return output.ToString();
	}

	public static string Label(string name)
	{
		GameObject obj = GameObject.Find(name);
		// A missing object gives null rather than an exception, so tests can check that a label
		// has gone.
		return obj == null ? null : obj.GetComponent<UILabel>().text;
	}
}

// the stage as a user sees it
static class Board
{
	public static void Open(int stage)
	{
		Play.Start();
		Play.Do("stage " + stage, "click Btn (Start)");
	}

	public static string Condition() { return Play.Label("Label (Color)"); }

	public static GameObject Ball(int i) { return GameObject.Find("Ball-" + i); }

	/// <summary>
	/// Reads the part of the sprite name before the first '-'. Paint writes "Blue-00", so this
	/// gives back "Blue".
	/// </summary>
	public static string Color(int i) { return Ball(i).GetComponent<UISprite>().spriteName.Split('-')[0]; }

	public static void Paint(int i, string color) { Ball(i).GetComponent<UISprite>().spriteName = color + "-00"; }

	public static int Count(string color)
	{
		int n = 0;
		// Balls that have been taken are no longer found and are skipped.
		for (int i = 0; i < Scenes.Balls; i++) if (Ball(i) != null && Color(i) == color) n++;
		return n;
	}

	// the mission count shown in Main-1 or Buff-1
	public static string Now(string group) { return GameObject.Find(group).GetComponentInChildren<UILabel>().text; }
}
