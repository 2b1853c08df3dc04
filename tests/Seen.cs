using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary> What the tests read off the stand-in: the screen, the sounds and the log. </summary>
static class Seen
{
	public static bool Shows(string text)
	{
		return Host.Drawn.Any(d => d.text == text);
	}

	public static bool Drawn(string texture)
	{
		return Host.Drawn.Any(d => d.texture && d.texture.name == texture);
	}

	public static int Heard(string clip)
	{
		return Host.Played.Count(c => c.name == clip);
	}

	public static Interactable Item(string name)
	{
		return GameObject.Find(name).GetComponent<Interactable>();
	}

	public static string Logged(Action run)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		run();
		Console.SetOut(console);
		return log.ToString();
	}
}
