using UnityEngine;
using UnionAssets.FLE;

/// <summary>
/// Lives across scene loads: the first launch, the Google Play sign-in and its achievements, and
/// the more-games badge.
/// </summary>
public class AppEventHandler : MonoBehaviour
{
	public static int[] AchievementPoints = { 300, 900, 1500, 3000, 6000 };	// Score that unlocks each achievement.
	public static string[] Achievements = { "YOUR_ACHIEVEMENT_ID_1", "YOUR_ACHIEVEMENT_ID_2", "YOUR_ACHIEVEMENT_ID_3", "YOUR_ACHIEVEMENT_ID_4", "YOUR_ACHIEVEMENT_ID_5" };

	public bool FirstAppLaunch = true;	// Cleared by the menu, which fades in on every later visit.

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		SA_Singleton<GooglePlayConnection>.instance.addEventListener(GooglePlayConnection.PLAYER_CONNECTED, OnPlayerConnected);
		Playhaven.BadgeCountReceived += OnBadgeCountReceived;
	}

	void OnDestroy()
	{
		SA_Singleton<GooglePlayConnection>.instance.removeEventListener(GooglePlayConnection.PLAYER_CONNECTED, OnPlayerConnected);
		Playhaven.BadgeCountReceived -= OnBadgeCountReceived;
	}

	/// <summary>
	/// Whether the player is signed in to Google Play.
	/// </summary>
	public static bool IsPlayerGameCenterAuthenticated()
	{
		return SA_Singleton<GooglePlayConnection>.instance.isConnected;
	}

	/// <summary>
	/// Disables every button under the panel.
	/// </summary>
	public static void DisableAllButtons(GameObject panel)
	{
		foreach (UIButton button in panel.GetComponentsInChildren<UIButton>())
		{
			button.isEnabled = false;
		}
	}

	/// <summary>
	/// Shows the leaderboard that the menu asked for before the sign-in.
	/// </summary>
	void OnPlayerConnected(CEvent e)
	{
		if (SingletonPlayerPref.Instance.ShouldShowLeaderboard)
		{
			SingletonPlayerPref.Instance.ShouldShowLeaderboard = false;
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById("YOUR_LEADERBOARD_ID");
		}
	}

	/// <summary>
	/// Keeps the count of new games for the menu's badge and tells the menu.
	/// </summary>
	void OnBadgeCountReceived(int count)
	{
		SingletonPlayerPref.Instance.Badge = count;
		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnBadgeUpdate));
	}
}
