/*
 * Builds every scene from plain objects and components and wires their references by hand. Start
 * registers a builder per scene name, creates the objects that outlive scene loads, then loads
 * MainMenu. While a builder runs, the engine holds back Awake until the whole scene exists, so
 * each Awake sees the fields set here. Objects made with Child hang under a root, so a later load,
 * which destroys root objects, takes them along.
 */
using UnityEngine;

/// <summary>
/// The game's scenes as the Unity scenes would hold them: plain objects, blank art. The start
/// program and the tests build them here.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The first scene's objects, which live across loads, then the menu.
	/// </summary>
	public static void Start()
	{
		// Registered before the load below so the name finds its builder; an unregistered name
		// loads an empty scene.
		Engine.RegisterScene("MainMenu", BuildMainMenu);
		Engine.RegisterScene("HowToPlay", BuildHowToPlay);
		Engine.RegisterScene("GamePlay", BuildGamePlay);
		// Made outside any builder, so its Awake runs at once.
		new GameObject("AppEventHandler").AddComponent<AppEventHandler>();
		GameObject music = new GameObject("MusicManager");
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicManager>();
		Application.LoadLevel("MainMenu");
	}

	static void BuildMainMenu()
	{
		UIWidget fade = new GameObject("SceneFade").AddComponent<UIWidget>();
		fade.gameObject.AddComponent<SceneFade>();
		// Starts clear, so the menu shows until SceneFade tweens this cover.
		FullScreen(fade, 0f);
		GameObject panel = new GameObject("Panel");
		panel.AddComponent<UIPanel>();
		GameObject badge = new GameObject("MoreGamesBadge");
		badge.AddComponent<UILabel>();
		GameObject badgeSprite = new GameObject("MoreGamesBadgeSprite");
		badgeSprite.AddComponent<UISprite>();
		// Each of the five children gets its own MainMenu, all sharing one panel and badge pair;
		// only Toggle gets a UIToggle instead of a UIButton.
		foreach (string name in new string[] { "Play", "Multiplayer", "Leaderboard", "FreeGames", "Toggle" })
		{
			GameObject button = Child(panel, name);
			MainMenu menu = button.AddComponent<MainMenu>();
			menu.Panel = panel;
			menu.MoreGamesBadge = badge;
			menu.MoreGamesBadgeSprite = badgeSprite;
			if (name == "Toggle")
			{
				menu.SoundToggle = button.AddComponent<UIToggle>();
				menu.SoundToggle.value = true;
			}
			else
			{
				button.AddComponent<UIButton>();
			}
		}
	}

	static void BuildHowToPlay()
	{
		GameObject screen = new GameObject("HowToPlay");
		screen.AddComponent<HowToPlayEventHandler>().ClickAudio = screen.AddComponent<AudioSource>();
	}

	static void BuildGamePlay()
	{
		GameObject controllerObject = new GameObject("LevelController");
		LevelController controller = controllerObject.AddComponent<LevelController>();
		controllerObject.AddComponent<AudioSource>();
		controller.GameCamera = new GameObject("Camera").AddComponent<Camera>();
		controller.GameCamera.fieldOfView = controller.CameraMinFovWhenAcceleration;
		controller.GameCamera.transform.position = new Vector3(0, 0, -10);
		controller.SpeedUpAudio = new GameObject("SpeedUpAudio").AddComponent<AudioSource>();
		// A prefab stays out of the game, so components added to it do not Awake or Update until a
		// copy is made.
		controller.FadeObject = Engine.Prefab("FadeObject");
		// Opaque at the start, ready for a fade-in.
		FullScreen(controller.FadeObject.AddComponent<UIWidget>(), 1f);
		controller.FadeObject.AddComponent<SceneFade>();

		GameObject panel = new GameObject("Panel");
		panel.AddComponent<UIPanel>();
		controller.Panel = panel;
		controller.ScoreLabel = Label(panel, "ScoreLabel", "0");
		controller.TapToAccelerate = TapLabel(panel, "TapToAccelerate", "Tap left to accelerate", controller.OnTapToAccelerateFirstTweenerFinished, controller.OnTapToAccelerateSecondTweenerFinished);
		controller.TapToFire = TapLabel(panel, "TapToFire", "Tap right to fire", null, null);
		controller.Go = Label(panel, "Go", "Go!");
		controller.Go.width = 200;
		// Both position tweens start disabled; each reports to its own callback.
		Tween<TweenPosition>(controller.Go, false, controller.OnGoFirstTweenerFinished);
		Tween<TweenPosition>(controller.Go, false, controller.OnGoSecondTweenerFinished);
		controller.SpeedUp = Label(panel, "SpeedUp", "Speed up!");
		Tween<TweenScale>(controller.SpeedUp, false, controller.OnSpeedUpTweenerFinished);
		// Inactive, so the engine runs neither its tween nor anything else on it.
		controller.SpeedUp.gameObject.SetActive(false);
		controller.GameOver = Label(panel, "GameOver", "Game over");
		controller.GameOver.gameObject.SetActive(false);
		controller.LifeBar = Child(Child(panel, "LifeBarFrame"), "LifeBar").AddComponent<UISprite>();
		controller.AccelerateButton = Child(panel, "AccelerateButton").AddComponent<UISprite>();
		controller.FireButton = Child(panel, "FireButton").AddComponent<UISprite>();
		controller.ContinueButton = EndScreenButton(panel, "ContinueButton", controller);
		controller.EndButton = EndScreenButton(panel, "EndButton", controller);
		controller.Background = Child(panel, "Background").AddComponent<UITexture>();
		controller.Background.gameObject.SetActive(false);

		// One prefab per slot of the controller's array, named by index: a length of 3 gives
		// Airplane0 to Airplane2.
		for (int i = 0; i < controller.Airplanes.Length; i++)
		{
			controller.Airplanes[i] = Engine.Prefab("Airplane" + i);
			controller.Airplanes[i].AddComponent<PlayerControls>();
		}
		controller.StartPoint = new GameObject("StartPoint").transform;
		controller.StartPoint.position = new Vector3(0, -3, -6);
		controller.GamePlayPoint = new GameObject("GamePlayPoint").transform;
		controller.GamePlayPoint.position = new Vector3(0, -1, 0);
	}

	/// <summary>
	/// Parenting ties the child's lifetime to its root, which a scene load destroys together with
	/// its tree.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static UILabel Label(GameObject panel, string name, string text)
	{
		UILabel label = Child(panel, name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static void FullScreen(UIWidget widget, float alpha)
	{
		// Covers the whole screen at its current size.
		widget.width = Screen.width;
		widget.height = Screen.height;
		widget.alpha = alpha;
	}

	/// <summary>
	/// A label with two TweenAlpha: the first plays at the start, the second waits.
	/// </summary>
	static UILabel TapLabel(GameObject panel, string name, string text, EventDelegate.Callback firstFinished, EventDelegate.Callback secondFinished)
	{
		UILabel label = Label(panel, name, text);
		Tween<TweenAlpha>(label, true, firstFinished);
		Tween<TweenAlpha>(label, false, secondFinished);
		return label;
	}

	/// <summary>
	/// A null callback adds no entry to onFinished; a disabled tweener waits until something
	/// enables it.
	/// </summary>
	static void Tween<T>(Component target, bool enabled, EventDelegate.Callback finished) where T : UITweener, new()
	{
		T tweener = target.gameObject.AddComponent<T>();
		tweener.enabled = enabled;
		if (finished != null)
		{
			EventDelegate.Add(tweener.onFinished, finished);
		}
	}

	static GameObject EndScreenButton(GameObject panel, string name, LevelController controller)
	{
		GameObject button = Child(panel, name);
		// The button calls the controller's OnClick and starts inactive.
		EventDelegate.Add(button.AddComponent<UIButton>().onClick, controller.OnClick);
		button.SetActive(false);
		return button;
	}
}
