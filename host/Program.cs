// The start: builds the scene, runs the frame loop and answers typed commands (see README).
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scene.Build();
		StandIn.Frames(10);
		Console.WriteLine("ready");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			switch (words[0])
			{
			case "frames":
				StandIn.Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
				break;
			case "quit":
				return 0;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
			}
		}
		return 0;
	}
}
