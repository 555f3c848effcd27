// Stand-in for the Google Play plug-in, a sign-in service: connect() signs in at once and tells
// its listeners; achievements and leaderboards are printed, not shown.
using System;
using UnionAssets.FLE;
using UnityEngine;

public class SA_Singleton<T> where T : new()
{
	public static T instance
	{
		get
		{
			object found;
			if (!Engine.singletons.TryGetValue(typeof(T), out found))
			{
				found = new T();
				Engine.singletons[typeof(T)] = found;
			}
			return (T)found;
		}
	}
}

public class GooglePlayConnection : EventDispatcher
{
	public const string PLAYER_CONNECTED = "player_connected";

	public bool isConnected { get; private set; }

	public void connect()
	{
		isConnected = true;
		Console.WriteLine("Google Play signed in");
		dispatch(PLAYER_CONNECTED, null);
	}
}

public class GooglePlayManager
{
	public void UnlockAchievement(string achievementId)
	{
		Console.WriteLine("achievement " + achievementId + " unlocked");
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		Console.WriteLine("leaderboard " + leaderboardId + " shown");
	}
}
