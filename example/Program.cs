// The start: builds the farm scene and plays the engine's part (see README.md).
public static class Program {
	public static int Main(string[] _args) {
		return 0;
	}
}
