// Stand-in for the Playhaven more-games plug-in: a content request is printed, and the count of new
// games reaches the listeners when the start program reports it.
using System;

public static class Playhaven
{
	public static event Action<int> BadgeCountReceived;

	public static void sendContentRequest(string placement, bool showsOverlay, bool isAnimated, object callback)
	{
		Console.WriteLine("more games content " + placement + " requested");
	}

	public static void ReportBadgeCount(int count)
	{
		if (BadgeCountReceived != null)
		{
			BadgeCountReceived(count);
		}
	}
}
