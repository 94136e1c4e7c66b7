// The start: does the engine's part (folders, scene table, player loop) and the player's (commands from
// standard input or a file), and starts the game server stand-in beside the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		string root = Launcher.FindRoot();
		string data = args.Length > 1 && args[0] == "--data" ? args[1] : Path.Combine(root, ".run");
		string input = args.Length > 0 && args[args.Length - 1] != data && !args[args.Length - 1].StartsWith("--") ? args[args.Length - 1] : null;
		var server = Launcher.StartServer(root, data);
		try {
			Launcher.StartGame(root, data);
			TextReader reader = input != null ? new StreamReader(input) : Console.In;
			string line;
			while ((line = reader.ReadLine()) != null) {
				Console.WriteLine("> " + line);
				if (!Player.Do(line.Trim())) {
					break;
				}
			}
			Engine.Quit();
		} finally {
			server.Kill();
		}
		return 0;
	}
}
