using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It reads hostsettings.json, starts the settings server on
/// 127.0.0.1 and points the game's server host names at it, registers the builders of the three
/// scenes, loads "StartScreen", then runs the typed commands from standard input (see Commands)
/// until the app has quit.
/// </summary>
public static class Program
{
	/// <summary>
	/// hostsettings.json: where the saved data lives (env GAME_DATA_DIR wins; a relative folder is
	/// under the current one), the host names the game calls, and the settings server's port (0
	/// picks a free one).
	/// </summary>
	private class Settings
	{
		public string DataFolder { get; set; } = "data";
		public string[] ServerHosts { get; set; } = new string[0];
		public int ServerPort { get; set; }
	}

	public static void Main()
	{
		Settings settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "hostsettings.json")));
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR")))
		{
			EngineHost.DataFolder = Path.GetFullPath(settings.DataFolder);
		}
		StartSettingsServer(settings.ServerPort, settings.ServerHosts);

		Boot();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Commands.Execute(line);
		}
		if (!EngineHost.QuitRequested)
		{
			Commands.Execute("quit");
		}
		SettingsServer.Stop();
	}

	/// <summary>
	/// Starts the settings server stand-in and maps the host names to it.
	/// </summary>
	public static void StartSettingsServer(int pPort, IEnumerable<string> pHosts)
	{
		int port = SettingsServer.Start(pPort);
		foreach (string host in pHosts)
		{
			EngineHost.HostMap[host] = "127.0.0.1:" + port;
		}
	}

	/// <summary>
	/// Registers the scenes and loads the first, as the engine does at launch.
	/// </summary>
	public static void Boot()
	{
		EngineHost.RegisterScene("StartScreen", BootScenes.BuildStartScreen);
		EngineHost.RegisterScene("LoadingScreen", BootScenes.BuildLoadingScreen);
		EngineHost.RegisterScene("Game", GameScene.Build);
		EngineHost.LoadScene("StartScreen");
	}
}
