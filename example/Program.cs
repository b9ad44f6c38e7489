// The start: `dotnet run --project example -- DATA_FOLDER`, then one command a line.
using System;

public static class Program {
	public static void Main(string[] args) {
		if (args.Length != 1) {
			Console.WriteLine("usage: dotnet run --project example -- DATA_FOLDER");
			return;
		}
		Game game = new Game(args[0]);
		string line;
		while (!game.quit && (line = Console.ReadLine()) != null) {
			try {
				game.Do(line);
			} catch (InvalidOperationException e) {
				Console.WriteLine(e.Message);
			}
		}
		if (!game.quit) game.Do("quit");
	}
}
