// The host's part of starting the game (see README): what the boot scene holds (GameObject "Main" with MainGame),
// then the engine stand-in's frame loop and text console on standard input and output.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		EngineHost.Reset();
		var main = new GameObject("Main");
		var mainGame = main.AddComponent<MainGame>();
		mainGame.isCheckUpdate = Array.IndexOf(args, "--check-update") >= 0;
		EngineHost.RunFrames(1);
		EngineHost.RunConsole(Console.In, Console.Out);
	}
}
