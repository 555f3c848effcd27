/*
 * Shared by several main-menu buttons, each instance branches on its GameObject name to choose its
 * setup in Start, its cleanup in OnDestroy and its click action. Leaderboard fades the scene in,
 * Toggle syncs sound with AudioListener.pause and starts music, and Play fades out and then loads
 * the next scene. FreeGames shows a badge count. Any pending ad request is shown half a second
 * after Start.
 */
using System.Collections.Generic; // for using dictionaries
using UnityEngine;
using UnionAssets.FLE;

public class MainMenu : MonoBehaviour
{
	public UIToggle SoundToggle;
	public GameObject Panel;
	public GameObject MoreGamesBadge;
	public GameObject MoreGamesBadgeSprite;

	private AppEventHandler appEventHandler;
	private MusicManager musicManager;
	private SceneFade sceneFade;
	
	void Start()
	{	
		// Every instance runs this check, but the first one to start clears the flag, so ShowAd is
		// scheduled only once.
		if (SingletonPlayerPref.Instance.ShowAdRequested)
		{
			SingletonPlayerPref.Instance.ShowAdRequested = false;
			Invoke("ShowAd", 0.5f);
		}
		
		if (gameObject.name == "Leaderboard")
		{
			appEventHandler = GameObject.Find("AppEventHandler").GetComponent<AppEventHandler>();
			// The fade-in is skipped on the first launch and happens on every later return to the
			// menu.
			if (appEventHandler.FirstAppLaunch)
			{
				appEventHandler.FirstAppLaunch = false;
			}
			else
			{
				sceneFade = GameObject.Find("SceneFade").GetComponent<SceneFade>();
				sceneFade.FadeIn();
			}
		}
		else if (gameObject.name == "Toggle")
		{
			musicManager = GameObject.Find("MusicManager").GetComponent<MusicManager>();
			
			// A SoundOption above zero means on; pausing AudioListener mutes all audio, and
			// OnToggleChanged keeps both in step afterwards.
			bool soundOptionOn = (SingletonPlayerPref.Instance.SoundOption > 0);
			SoundToggle.value = soundOptionOn;
			EventDelegate.Add(SoundToggle.onChange, OnToggleChanged);
			AudioListener.pause = !soundOptionOn;
			
			// MusicManager survives scene loads, so music already playing from an earlier visit is
			// not restarted.
			if (!musicManager.IsMusicPlaying())
			{
				musicManager.PlayMusic();
			}
		}
		else if ((gameObject.name == "Multiplayer") || (gameObject.name == "Play"))
		{
			sceneFade = GameObject.Find("SceneFade").GetComponent<SceneFade>();
			
			// Only Play listens for the fade end; Multiplayer just keeps the SceneFade reference.
			if (gameObject.name == "Play")
			{
				NotificationCenter.defaultCenter.addListener(this.OnLoadNextScene, NotificationType.OnFadeOutDone);
			}
		}
		else if (gameObject.name == "FreeGames")
		{
			NotificationCenter.defaultCenter.addListener(this.OnBadgeUpdate, NotificationType.OnBadgeUpdate);
			// A zero or negative Badge hides both badge objects.
			if (SingletonPlayerPref.Instance.Badge > 0)
			{
				MoreGamesBadge.SetActive(true);
				MoreGamesBadgeSprite.SetActive(true);
				MoreGamesBadge.GetComponent<UILabel>().text = SingletonPlayerPref.Instance.Badge.ToString();
			}
			else
			{
				MoreGamesBadge.SetActive(false);
				MoreGamesBadgeSprite.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Undoes only the subscriptions that Start added for this name; Leaderboard and Multiplayer
	/// added none.
	/// </summary>
	void OnDestroy()
	{	
		if (gameObject.name == "Toggle")
		{
			EventDelegate.Remove(SoundToggle.onChange, OnToggleChanged);
		}
		else if (gameObject.name == "Play")
		{
			NotificationCenter.defaultCenter.removeListener(this.OnLoadNextScene, NotificationType.OnFadeOutDone);
		}
		else if (gameObject.name == "FreeGames")
		{
			NotificationCenter.defaultCenter.removeListener(this.OnBadgeUpdate, NotificationType.OnBadgeUpdate);
		}
	}
	
	/// <summary>
	/// Raises the toggle changed event.
	/// </summary>
	void OnToggleChanged()
	{
		SingletonPlayerPref.Instance.SoundOption = (SoundToggle.value) ? 1 : 0;
		AudioListener.pause = !SoundToggle.value;
	}
	
	/// <summary>
	/// Method triggered when a clickable object is touched or clicked.
	/// </summary>
	void OnClick()
	{
		// The clicked object's name picks the action, since this script sits on several buttons.
		if ((UICamera.currentTouch != null) && (UICamera.currentTouch.current != null))
		{
			string dispatcher = UICamera.currentTouch.current.name;
			
			switch(dispatcher)
			{
				case "FreeGames":
					Playhaven.sendContentRequest("more_games", false, true, null);
					MoreGamesBadge.SetActive(false);
					MoreGamesBadgeSprite.SetActive(false);
					SingletonPlayerPref.Instance.Badge = 0;
					break;
				
				case "Leaderboard":
					if (AppEventHandler.IsPlayerGameCenterAuthenticated())
					{
						SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById("YOUR_LEADERBOARD_ID");
					}
					else
					{
						// Without sign-in the user is asked to log in, and OnDialogClose handles
						// the answer.
						AndroidDialog dialog = AndroidDialog.Create("Leaderboard", "You are not logged in Google Play to see the leaderboard. Do you want to login now?");
						dialog.addEventListener("complete", OnDialogClose);
					}
					break;
				
				case "Play":
					SingletonPlayerPref.Instance.NextSceneToLoad = "PickPlayer";
					// Buttons are disabled before the fade-out, and OnLoadNextScene loads the
					// scene stored above once OnFadeOutDone arrives.
					AppEventHandler.DisableAllButtons(Panel);
					sceneFade.FadeOut();
					break;
			}
		}
	}
	
	/// <summary>
	/// Raises the dialog close event.
	/// </summary>
	/// <param name="e">The event.</param>
	void OnDialogClose(CEvent e) 
	{
		(e.dispatcher as AndroidDialog).removeEventListener ("complete", OnDialogClose);
			
		// The listener is removed first, so each dialog is handled once; only YES acts, and any
		// other answer does nothing.
		AndroidDialogResult result = (AndroidDialogResult)e.data;
		switch (result)
		{
		case AndroidDialogResult.YES:
			SingletonPlayerPref.Instance.ShouldShowLeaderboard = true;
			SA_Singleton<GooglePlayConnection>.instance.connect();
			break;
		}
	}
	
	/// <summary>
	/// This method loads the next scene requested by the player.
	/// </summary>
	void OnLoadNextScene(Notification note)
	{
		Application.LoadLevel(SingletonPlayerPref.Instance.NextSceneToLoad);
	}
	
	/// <summary>
	/// On badge update.
	/// </summary>
	void OnBadgeUpdate(Notification note)
	{
		// Shows the badge again with the stored count and refreshes the panel layout so the new
		// label is drawn correctly.
		MoreGamesBadge.SetActive(true);
		MoreGamesBadgeSprite.SetActive(true);
		MoreGamesBadge.GetComponent<UILabel>().text = SingletonPlayerPref.Instance.Badge.ToString();
		
		// Force layout refresh.
		retinaProUtil.sharedInstance.refreshAllWidgetsPixelPerfect(Panel);
		UIPanel widgetPanel = Panel.GetComponent<UIPanel>();
		if( widgetPanel != null )
			widgetPanel.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Shows the ad.
	/// </summary>
	void ShowAd()
	{
		HZInterstitialAd.show("score-menu");
	}
}
