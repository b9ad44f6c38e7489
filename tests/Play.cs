using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the start, on a fresh data folder, and reads its screen.</summary>
static class Play {
	static readonly string root = Path.Combine(Path.GetTempPath(), "game-tests");

	static Play() {
		if (Directory.Exists(root)) Directory.Delete(root, true);
	}

	public static string NewFolder() { return Directory.CreateDirectory(Path.Combine(root, Guid.NewGuid().ToString("N"))).FullName; }

	/// <summary>A new start of the program: its static store controller is gone, as in a new process.</summary>
	public static Game Start(string folder = null, bool storeThere = true) {
		typeof(IAPScript).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UnityPurchasing.testPays = false;
		UnityPurchasing.testUnavailable = !storeThere;
		UnityEngine.Random.InitState(1);
		return new Game(folder ?? NewFolder());
	}

	public static Game Menu(string folder = null) {
		Game game = Start(folder);
		game.Do("click Yes");
		game.Do("click Buttons");
		return game;
	}

	public static Game Run(Game game) {
		game.Do("click Play");
		game.Do("click Car1");
		game.Do("click Scene1");
		return game;
	}

	/// <summary>What the commands printed.</summary>
	public static string Said(Game game, params string[] commands) {
		TextWriter console = Console.Out;
		StringWriter said = new StringWriter();
		Console.SetOut(said);
		try {
			foreach (string command in commands) game.Do(command);
		} finally {
			Console.SetOut(console);
		}
		return said.ToString();
	}

	/// <summary>Buys through the store stand-in, made to pay by this test's own call.</summary>
	public static void Buy(Game game, params string[] clicks) {
		UnityPurchasing.testPays = true;
		foreach (string click in clicks) game.Do("click " + click);
		UnityPurchasing.testPays = false;
	}

	public static string[] Lines(Game game) { return game.Show().Split(Environment.NewLine); }

	/// <summary>The panels open on the menu's canvas.</summary>
	public static string[] Panels(Game game) {
		return Lines(game).Where(l => l.StartsWith("  ") && l[2] != ' ').Select(l => l.Trim()).ToArray();
	}

	public static bool Shown(Game game, string name) { return Lines(game).Any(l => l.Trim() == name); }

	/// <summary>The text of the first shown label with that name.</summary>
	public static string Text(Game game, string name) {
		return Lines(game).First(l => l.TrimStart().StartsWith(name + ": ")).Split(": ")[1].Split(" RGBA")[0];
	}

	public static GameObject Car() { return GameObject.Find("car"); }
}
