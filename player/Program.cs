// The start: does the engine host's part (scenes, frames, taps) for the game in src/.
public static class Program {
	public static int Main(string[] args) {
		return 0;
	}
}
