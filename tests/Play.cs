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
		Engine.Reset();
		AndroidJavaObject.Calls.Clear();
		Player.Start();
		Engine.Run(2.5f);
	}

	// the commands' output, as a user reads it
	public static string Do(params string[] commands)
	{
		TextWriter before = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { foreach (string c in commands) Player.Command(c); }
		finally { Console.SetOut(before); }
		return output.ToString();
	}

	public static string Label(string name)
	{
		GameObject obj = GameObject.Find(name);
		return obj == null ? null : obj.GetComponent<UILabel>().text;
	}
}
