// Stand-in for the game server: to be filled by the protocol issue.
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
