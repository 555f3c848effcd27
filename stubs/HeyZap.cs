// Stand-in for the HeyZap ad plug-in. There is no ad network here: no rewarded video is ever
// available, and an ad that is shown is printed.
using System;

public static class HZIncentivizedAd
{
	public static bool isAvailable(string tag)
	{
		return false;
	}

	public static void show(string tag)
	{
		Console.WriteLine("rewarded video " + tag + " shown");
	}
}

public static class HZInterstitialAd
{
	public static void show(string tag)
	{
		Console.WriteLine("interstitial ad " + tag + " shown");
	}
}
