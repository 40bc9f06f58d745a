// The player: plays Unity's part for the game's classes. To be filled by the start issue.
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
