// The start program: does the engine's part and boots the game (being written).
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
