using UnityEngine;

/// <summary>
/// The player's settings. The saved ones are kept in PlayerPrefs; the others hold for the run.
/// </summary>
public class SingletonPlayerPref
{
	private static SingletonPlayerPref instance;

	public bool ShouldFadeIn = true;		// GamePlay fades in until the how-to-play screen is passed.
	public bool ShowAdRequested;			// The menu shows an ad when it loads.
	public bool ShouldShowLeaderboard;		// The leaderboard is shown once Google Play signs in.
	public string NextSceneToLoad;			// Scene the menu loads when its fade-out is done.

	public static SingletonPlayerPref Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SingletonPlayerPref();
			}
			return instance;
		}
	}

	public int SoundOption
	{
		get { return PlayerPrefs.GetInt("SoundOption", 1); }
		set { PlayerPrefs.SetInt("SoundOption", value); }
	}

	public int Badge
	{
		get { return PlayerPrefs.GetInt("Badge", 0); }
		set { PlayerPrefs.SetInt("Badge", value); }
	}

	public int PlayerAchievements
	{
		get { return PlayerPrefs.GetInt("PlayerAchievements", 0); }
		set { PlayerPrefs.SetInt("PlayerAchievements", value); }
	}

	public int PlayerAirplane
	{
		get { return PlayerPrefs.GetInt("PlayerAirplane", 0); }
		set { PlayerPrefs.SetInt("PlayerAirplane", value); }
	}

	public int ActualScore
	{
		get { return PlayerPrefs.GetInt("ActualScore", 0); }
		set { PlayerPrefs.SetInt("ActualScore", value); }
	}

	/// <summary>
	/// Set by the purchase, which is not in this code; 0 until then.
	/// </summary>
	public int NoAdsPurchased
	{
		get { return PlayerPrefs.GetInt("NoAdsPurchased", 0); }
	}
}
