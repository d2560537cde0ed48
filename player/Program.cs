// The start: does the engine's part of building the project's scenes and feeding them a player's
// taps. `dotnet run --project player -- [Scene] [--size WxH] [--display WxH] [--platform P] [--density D] [--data DIR]`
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "StartScreen";
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--size":
				var size = PlayerInput.ParseSize(args[++i]);
				Screen.SetResolution(size[0], size[1], false);
				break;
			case "--display":
				var display = PlayerInput.ParseSize(args[++i]);
				Engine.SetDisplay(display[0], display[1]);
				break;
			case "--platform":
				Engine.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
				break;
			case "--density":
				Engine.DisplayDensity = PlayerInput.Number(args[++i]);
				break;
			case "--data":
				Engine.DataFolder = args[++i];
				break;
			default:
				scene = args[i];
				break;
			}
		}
		Scenes.Register();
		Engine.LoadScene(scene);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			PlayerInput.Run(line);
		}
		return 0;
	}
}
