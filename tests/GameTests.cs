/*
 * Tests that drive the game by passing command strings such as "wait", "click", "touch", "hit" and
 * "kill" to Program.Execute, then check the scene objects, the saved singleton values, the
 * notifications posted and the lines printed to the console. The constructor resets the engine and
 * the static preference flags and sends console output to a fresh writer, so Count sees only the
 * current test's prints. Listen records notification payloads and queues a removal, and Dispose
 * runs those removals so no listener reaches the next test. Tests that watch notifications call
 * Listen before Play so that nothing posted during the intro is missed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh and drives it with the start program's commands, on the scenes
/// it builds; what it prints is kept.
/// </summary>
public class GameTests : IDisposable
{
	private StringWriter output = new StringWriter();
	/// <summary>
	/// Dispose runs each of these because NotificationCenter.defaultCenter is static and would
	/// otherwise keep calling a finished test's lists.
	/// </summary>
	private List<Action> removals = new List<Action>();	// Of the listeners the test added.

	/// <summary>
	/// The singleton's flags are set back by hand because its state is static and other tests
	/// change it: the HowToPlay test leaves ShouldFadeIn false, and the menu test sets
	/// ShowAdRequested.
	/// </summary>
	public GameTests()
	{
		Engine.Reset();
		SingletonPlayerPref.Instance.ShouldFadeIn = true;
		SingletonPlayerPref.Instance.ShowAdRequested = false;
		SingletonPlayerPref.Instance.ShouldShowLeaderboard = false;
		// xUnit builds a new instance for each test, so each test gets a new, empty writer.
		Console.SetOut(output);
	}

	public void Dispose()
	{
		removals.ForEach(remove => remove());
	}

	static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Execute(command);
		}
	}

	static T Find<T>(string name) where T : class
	{
		// This throws a NullReferenceException when no active object has the name, because
		// GameObject.Find gives null; tests that expect an object to be absent call
		// GameObject.Find directly.
		return GameObject.Find(name).GetComponent<T>();
	}

	static int Score()
	{
		// This throws a FormatException if the label holds anything other than an integer.
		return int.Parse(Find<UILabel>("ScoreLabel").text);
	}

	int Count(string printed)
	{
		// This counts lines, not occurrences, and matches substrings, so Count("dialog") counts
		// every dialog line, whatever its title.
		return output.ToString().Split('\n').Count(line => line.Contains(printed));
	}

	/// <summary>
	/// The payload of each note posted to the type, as it was when posted: the game posts one note
	/// object again with another value.
	/// </summary>
	List<string> Listen(NotificationType type)
	{
		List<string> payloads = new List<string>();
		// Bool payloads become "True" or "False" and float payloads their ToString, such as "5";
		// any other note type is recorded as an empty string.
		OnNotificationDelegate listener = note => payloads.Add((note is BoolNotification) ? ((BoolNotification)note).varBool.ToString() : (note is FloatNotification) ? ((FloatNotification)note).varFloat.ToString() : "");
		NotificationCenter.defaultCenter.addListener(listener, type);
		removals.Add(() => NotificationCenter.defaultCenter.removeListener(listener, type));
		return payloads;
	}

	/// <summary>
	/// GamePlay with its intro done.
	/// </summary>
	static void Play()
	{
		Scenes.Start();
		// Per the intro test, the score starts counting between 1.9 and 2.2 seconds after the
		// load, so 2.1 seconds puts the test in play.
		Run("load GamePlay", "wait 2.1");
	}

	[Fact]
	public void SoundToggleFollowsAndSavesTheOption()
	{
		// This is set before the scenes start, so the menu opens with the toggle off and the sound
		// muted.
		PlayerPrefs.SetInt("SoundOption", 0);
		Scenes.Start();
		Run("wait 0.1", "load MainMenu", "wait 0.1");
		Assert.False(Find<UIToggle>("Toggle").value);
		Assert.True(AudioListener.pause);
		// The music still starts while muted; only AudioListener.pause changes.
		Assert.Equal(1, Count("sound MusicManager plays"));

		Run("click Toggle", "wait 0.1");
		Assert.Equal(1, SingletonPlayerPref.Instance.SoundOption);
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void PlayFadesOutThenLoadsTheNextScene()
	{
		Scenes.Start();
		Run("wait 0.1", "click Play", "wait 0.25");
		Assert.Equal("PickPlayer", SingletonPlayerPref.Instance.NextSceneToLoad);
		Assert.All(GameObject.Find("Panel").GetComponentsInChildren<UIButton>(), button => Assert.False(button.isEnabled));
		// After 0.25 seconds the fade is partway, and the scene has not yet changed.
		Assert.InRange(Find<UIWidget>("SceneFade").alpha, 0.2f, 0.8f);
		Assert.Equal("MainMenu", Engine.LoadedScene);

		Run("wait 0.3");
		Assert.Equal("PickPlayer", Engine.LoadedScene);
	}

	[Fact]
	public void LeaderboardAsksToSignInThenShows()
	{
		Scenes.Start();
		Run("wait 0.1", "click Leaderboard", "wait 0.1");
		Assert.Equal(1, Count("dialog \"Leaderboard\""));
		// Nothing is shown until the sign-in dialog is answered.
		Assert.Equal(0, Count("leaderboard YOUR_LEADERBOARD_ID shown"));

		Run("answer yes");
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());
		Assert.Equal(1, Count("leaderboard YOUR_LEADERBOARD_ID shown"));

		Run("click Leaderboard", "wait 0.1");
		Assert.Equal(2, Count("leaderboard YOUR_LEADERBOARD_ID shown"));
		// The second click shows the board without asking again, so only one dialog line was ever
		// printed.
		Assert.Equal(1, Count("dialog"));
	}

	[Fact]
	public void FreeGamesBadgeShowsTheCountUntilClicked()
	{
		Scenes.Start();
		Run("wait 0.1");
		Assert.Null(GameObject.Find("MoreGamesBadge"));

		Run("badge 4");
		Assert.Equal("4", Find<UILabel>("MoreGamesBadge").text);
		Assert.NotNull(GameObject.Find("MoreGamesBadgeSprite"));

		// The saved count shows on the next visit too.
		Run("load MainMenu", "wait 0.1");
		Assert.Equal("4", Find<UILabel>("MoreGamesBadge").text);

		Run("click FreeGames", "wait 0.1");
		Assert.Equal(1, Count("more games content more_games requested"));
		Assert.Null(GameObject.Find("MoreGamesBadge"));
		Assert.Null(GameObject.Find("MoreGamesBadgeSprite"));
		Assert.Equal(0, SingletonPlayerPref.Instance.Badge);
	}

	[Fact]
	public void MenuFadesInOnLaterVisitsAndShowsTheDeferredAdOnce()
	{
		Scenes.Start();
		Run("wait 0.1");
		Assert.Equal(0f, Find<UIWidget>("SceneFade").alpha);

		SingletonPlayerPref.Instance.ShowAdRequested = true;
		Run("load MainMenu", "wait 0.1");
		// Fading in from dark, the alpha falls between 0.5 and 0.95 after 0.1 seconds.
		Assert.InRange(Find<UIWidget>("SceneFade").alpha, 0.5f, 0.95f);
		Run("wait 0.3");
		Assert.Equal(0, Count("interstitial ad score-menu shown"));
		Run("wait 0.2");
		// The deferred ad shows between 0.4 and 0.6 seconds after the load.
		Assert.Equal(1, Count("interstitial ad score-menu shown"));
		Assert.Equal(0f, Find<UIWidget>("SceneFade").alpha);

		Run("load MainMenu", "wait 1");
		// Showing the ad clears the request, so a later visit shows none.
		Assert.Equal(1, Count("interstitial ad score-menu shown"));
	}

	[Fact]
	public void HowToPlayTapAnywhereLoadsGamePlay()
	{
		Scenes.Start();
		Run("load HowToPlay", "wait 0.1", "click nothing", "wait 0.1");
		Assert.Equal(1, Count("sound HowToPlay plays"));
		Assert.False(SingletonPlayerPref.Instance.ShouldFadeIn);
		Assert.Equal("GamePlay", Engine.LoadedScene);
	}

	[Fact]
	public void IntroFliesInPlaysTheLabelsAndThenCountsTheScore()
	{
		Scenes.Start();
		Run("load GamePlay", "wait 1");
		// Single also checks that exactly one airplane exists.
		Transform airplane = Engine.Objects.Single(o => o.GetComponent<PlayerControls>() != null).transform;
		Assert.InRange(airplane.position.y, -2.5f, -1.5f);
		Assert.InRange(Find<UILabel>("TapToAccelerate").alpha, 0.8f, 1f);

		Run("wait 0.9");
		Assert.Equal("0", Find<UILabel>("ScoreLabel").text);
		Run("wait 0.3");
		// This is an exact comparison, so the fly-in must end exactly on -1, not merely near it.
		Assert.Equal(-1f, airplane.position.y);
		Assert.True(Score() > 0);

		Run("wait 2");
		Assert.Null(GameObject.Find("TapToAccelerate"));
		Assert.Null(GameObject.Find("TapToFire"));
		Assert.Null(GameObject.Find("Go"));
	}

	[Fact]
	public void ScoreCountsTwiceAsFastWhileAcceleratingAndKillsAddOnlyDuringPlay()
	{
		Play();
		int start = Score();
		Run("wait 1");
		int idle = Score() - start;
		Run("touch 200 240 began", "wait 1");
		int accelerating = Score() - start - idle;
		Assert.True(idle > 10);
		// Accelerating doubles the rate, and ±2 allows for frame rounding; for example, an idle
		// gain of 30 needs 58 to 62.
		Assert.InRange(accelerating, 2 * idle - 2, 2 * idle + 2);

		int beforeKill = Score();
		Run("kill");
		// A kill adds 50, but after the fatal hit 100 a kill adds nothing.
		Assert.Equal(beforeKill + 50, Score());

		Run("hit 100", "kill");
		Assert.Equal(beforeKill + 50, Score());
	}

	/// <summary>
	/// Runs frames one by one and gives the gaps, in seconds, between the frames that posted notes.
	/// </summary>
	static List<float> Gaps(List<string> notes, int frames)
	{
		// Each "wait 0.0167" is taken as one frame of about 1/60 second.
		List<int> posted = new List<int>();
		for (int frame = 0; frame < frames; frame++)
		{
			int before = notes.Count;
			Run("wait 0.0167");
			if (notes.Count > before)
			{
				posted.Add(frame);
			}
		}
		// Consecutive posting frames become gaps in seconds; for example, frames 10 and 130 give
		// (130-10)/60 = 2 seconds. The upper bounds of 3.04 and 2.04 leave room for the frame
		// rounding.
		return posted.Zip(posted.Skip(1), (a, b) => (b - a) / 60f).ToList();
	}

	[Fact]
	public void EnemiesSpawnWithinTheWindowAndInGroupsFrom1500()
	{
		List<string> single = Listen(NotificationType.OnSpawnEnemy);
		List<string> multiple = Listen(NotificationType.OnSpawnMultipleEnemies);
		Play();
		// 1800 frames are about 30 seconds, so the minimum of eight gaps checks that spawns keep
		// coming.
		List<float> gaps = Gaps(single, 1800);
		Assert.True(gaps.Count >= 8);
		Assert.All(gaps, gap => Assert.InRange(gap, 1f, 3.04f));
		Assert.Empty(multiple);

		// 31 kills at 50 points each give 1550, which passes 1500.
		for (int kills = 0; kills < 31; kills++)
		{
			Run("kill");
		}
		Run("wait 3.1");
		Assert.NotEmpty(multiple);

		// The shorter window is kept after a Continue.
		Run("hit 100", "wait 3.1", "click ContinueButton");
		gaps = Gaps(multiple, 1800);
		Assert.True(gaps.Count >= 12);
		Assert.All(gaps, gap => Assert.InRange(gap, 0.5f, 2.04f));
	}

	[Fact]
	public void SpeedUpAt300ShowsTheLabelAndUnlocksReachedAchievementsOnce()
	{
		List<string> speedUps = Listen(NotificationType.OnSpeedUp);
		Play();
		SA_Singleton<GooglePlayConnection>.instance.connect();
		// Six kills give 300 points, one speed-up with payload 5 and the first achievement.
		Run("kill", "kill", "kill", "kill", "kill", "kill", "wait 0.05");
		Assert.Single(speedUps);
		Assert.Equal("5", speedUps[0]);
		Assert.NotNull(GameObject.Find("SpeedUp"));
		Assert.Equal(1, Count("sound SpeedUpAudio plays"));
		Assert.Equal(1, Count("achievement YOUR_ACHIEVEMENT_ID_1 unlocked"));
		Assert.Equal(1, SingletonPlayerPref.Instance.PlayerAchievements);

		Run("wait 1.1");
		Assert.Null(GameObject.Find("SpeedUp"));
		Assert.Single(speedUps);

		// Six more kills give a second speed-up, but the achievement count stays at 1.
		Run("kill", "kill", "kill", "kill", "kill", "kill", "wait 0.05");
		Assert.Equal(2, speedUps.Count);
		Assert.Equal(1, Count("achievement YOUR_ACHIEVEMENT_ID_1 unlocked"));
		Assert.Equal(1, SingletonPlayerPref.Instance.PlayerAchievements);
	}

	[Fact]
	public void LeftAcceleratesAndRightFiresWithACooldown()
	{
		List<string> fire = Listen(NotificationType.OnTouchedScreenFire);
		Play();
		Camera camera = Find<Camera>("Camera");
		// The stub screen is 800 pixels wide, so x 200 lies in the left half and x 600 in the
		// right half.
		Run("touch 200 240 began", "wait 1");
		Assert.InRange(camera.fieldOfView, 80f, 80.3f);
		Run("touch 200 240 ended", "wait 1");
		// The field of view eases toward 80 while accelerating and back toward 70 after release.
		Assert.InRange(camera.fieldOfView, 69.7f, 70f);

		// Taps at 0, 0.05 and 0.15 seconds give payloads True, False, True.
		Run("touch 600 240 began", "wait 0.05", "touch 600 240 began", "wait 0.1", "touch 600 240 began", "wait 0.02");
		Assert.Equal(new string[] { "True", "False", "True" }, fire);
	}

	[Fact]
	public void ReleasingAnotherFingerEndsAFireTapAndKeepsAccelerating()
	{
		List<string> accelerate = Listen(NotificationType.OnTouchedScreenAccel);
		List<string> fire = Listen(NotificationType.OnTouchedScreenFire);
		Play();
		// The trailing numbers are finger ids; lifting finger 1 ends the fire, but acceleration
		// under finger 0 gets no False.
		Run("touch 200 240 began 0", "touch 600 240 began 1", "wait 0.02", "touch 600 240 ended 1", "wait 0.02");
		Assert.Equal(new string[] { "True", "False" }, fire);
		Assert.Equal(new string[] { "True" }, accelerate);
	}

	[Fact]
	public void HitsTakeTheLifeBarAndShakeTheCameraButNotAfterAContinue()
	{
		Play();
		Transform camera = Find<Camera>("Camera").transform;
		UISprite lifeBar = Find<UISprite>("LifeBar");
		Run("hit 20", "wait 0.05");
		// The comparison uses 3 decimal places, because fillAmount is a float.
		Assert.Equal(0.8f, lifeBar.fillAmount, 3);
		// The shake moves the camera off its resting z of -10.
		Assert.NotEqual(-10f, camera.position.z);

		// Hits within about 5.9 seconds of the Continue leave the bar full, but a hit 0.3 seconds
		// later counts again.
		Run("hit 80", "wait 3.1", "click ContinueButton", "wait 0.1", "hit 20", "wait 5.8", "hit 20");
		Assert.Equal(1f, lifeBar.fillAmount);
		Run("wait 0.3", "hit 20");
		Assert.Equal(0.8f, lifeBar.fillAmount, 3);
	}

	[Fact]
	public void GameOverScreenShowsOnlyAfterTimeBeforeDeath()
	{
		Play();
		Run("hit 100", "hit 20", "wait 2.9");
		// The bar empties at once, but the game-over screen waits about 3 seconds.
		Assert.Equal(0f, Find<UISprite>("LifeBar").fillAmount);
		Assert.Null(GameObject.Find("GameOver"));
		Assert.NotNull(GameObject.Find("AccelerateButton"));

		Run("wait 0.2");
		foreach (string shown in new string[] { "Background", "GameOver", "ContinueButton", "EndButton" })
		{
			Assert.NotNull(GameObject.Find(shown));
		}
		foreach (string hidden in new string[] { "AccelerateButton", "FireButton", "LifeBar" })
		{
			Assert.Null(GameObject.Find(hidden));
		}
	}

	[Fact]
	public void ContinueResumesOnTheDesktopAndGoesBackToTheMenuOnAndroid()
	{
		Play();
		Run("hit 100", "wait 3.1");
		int score = Score();
		Run("click ContinueButton", "wait 0.1");
		Assert.Equal(1f, Find<UISprite>("LifeBar").fillAmount);
		Assert.Null(GameObject.Find("ContinueButton"));
		Assert.InRange(Score(), score, score + 2);

		// The platform switches only after the second death, so the first Continue ran the desktop
		// path.
		Run("wait 6.1", "hit 100", "wait 3.1", "platform Android", "click ContinueButton", "wait 0.1");
		Assert.Equal(1, Count("dialog \"MC Airplane Racing Games\""));
		Run("answer yes", "wait 0.3");
		Assert.Equal("MainMenu", Engine.LoadedScene);
		Run("wait 0.5");
		Assert.Equal(1, Count("interstitial ad score-menu shown"));
	}

	[Fact]
	public void EndSavesTheScoreAndShowsAnAdUnlessNoAdsWasBought()
	{
		Play();
		Run("hit 100", "wait 3.1");
		int score = Score();
		Run("click EndButton", "wait 0.3");
		Assert.Equal(1, Count("interstitial ad score-menu shown"));
		Assert.Equal("MainMenu", Engine.LoadedScene);
		Assert.Equal(score, SingletonPlayerPref.Instance.ActualScore);

		// This preference makes End skip the ad, so the count stays at 1.
		PlayerPrefs.SetInt("NoAdsPurchased", 1);
		Run("load GamePlay", "wait 2.1", "hit 100", "wait 3.1", "click EndButton", "wait 0.3");
		Assert.Equal("MainMenu", Engine.LoadedScene);
		Assert.Equal(1, Count("interstitial ad score-menu shown"));
	}

	[Fact]
	public void MusicPlaysPausesStopsAndSurvivesSceneLoads()
	{
		Scenes.Start();
		MusicManager music = Find<MusicManager>("MusicManager");
		music.PlayMusic();
		music.PauseMusic();
		Assert.False(music.IsMusicPlaying());
		music.PlayMusic();
		Run("load GamePlay", "wait 0.1");
		// The same component survives the load, because its object is kept across scene loads.
		Assert.Same(music, Find<MusicManager>("MusicManager"));
		Assert.True(music.IsMusicPlaying());
		music.StopMusic();
		Assert.False(music.IsMusicPlaying());
	}

	[Fact]
	public void NotificationsReachTheListenersOfTheirTypeUntilRemoved()
	{
		List<float> received = new List<float>();
		OnNotificationDelegate listener = note => received.Add(((FloatNotification)note).varFloat);
		List<string> later = new List<string>();
		OnNotificationDelegate once = null;
		// A listener that, during a post, removes itself and adds another.
		once = note =>
		{
			// The listener removes itself and adds another while a post is under way; the new one
			// misses that post and gets only the next.
			NotificationCenter.defaultCenter.removeListener(once, NotificationType.OnSpeedUp);
			later = Listen(NotificationType.OnSpeedUp);
		};
		NotificationCenter.defaultCenter.addListener(once, NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.addListener(listener, NotificationType.OnSpeedUp);

		NotificationCenter.defaultCenter.postNotification(new FloatNotification(NotificationType.OnSpeedUp, 5f));
		// A note of another type never reaches the OnSpeedUp listener.
		NotificationCenter.defaultCenter.postNotification(new FloatNotification(NotificationType.OnSpawnEnemy, 1f));
		Assert.Equal(new float[] { 5f }, received);
		Assert.Empty(later);

		NotificationCenter.defaultCenter.removeListener(listener, NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.postNotification(new FloatNotification(NotificationType.OnSpeedUp, 6f));
		Assert.Equal(new float[] { 5f }, received);
		Assert.Equal(new string[] { "6" }, later);
	}
}
