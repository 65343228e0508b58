// Stand-in for the game's HTTP server (the Kiwi protocol of src/SP/Kiwi.cs), on 127.0.0.1.
public static class Program {
	public static int Main(string[] args) {
		return 0;
	}
}
