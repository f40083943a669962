// Stand-in for the PlayHaven ad and cross-promotion service (not the service): it says what it was asked.
public class PlayHavenManager
{
	public static PlayHavenManager instance = new PlayHavenManager();
	public void ContentRequest(string placement) { System.Console.WriteLine("PlayHaven: content request " + placement); }
	public void OpenNotification() { System.Console.WriteLine("PlayHaven: open notification"); }
}
