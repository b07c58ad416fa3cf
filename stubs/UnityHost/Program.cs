// The start: does the Unity player's part for the client scripts, headless.
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
