using System;

/// <summary>The start: `dotnet run --project player -- [--data DIR] [--platform Android] ...`, then commands.</summary>
public static class Program {
	public static int Main(string[] args) {
		Player player = new Player(args);
		player.Load();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string output;
			try {
				output = player.Run(line);
			} catch (ArgumentException e) {
				output = e.Message;
			}
			if (output == null) return 0;
			if (output.Length > 0) Console.WriteLine(output.TrimEnd());
		}
		player.Quit();
		return 0;
	}
}
