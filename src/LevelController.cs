using UnityEngine;
using UnionAssets.FLE;

/// <summary>
/// Runs one play session: the intro, score, enemy spawn timing, touch input, camera effects, and
/// the game-over and continue screens.
/// </summary>
public class LevelController : MonoBehaviour
{
	/// <summary>
	/// OnIntro lasts until OnIntroDone arrives. OnGameOver counts up to TimeBeforeDeath.
	/// OnWaitingUserResponse does nothing until the Continue or End button is pressed.
	/// </summary>
	public enum GameState
	{
		OnIntro = 0,
		OnGamePlay = 1,
		OnGameOver = 2,
		OnWaitingUserResponse = 3
	}
	
	private const float fadeInOutTime = 0.25f;

	public Camera	GameCamera;
	public AudioSource SpeedUpAudio;
	public GameObject FadeObject;
	public GameObject Panel;
	public UILabel	ScoreLabel;
	public UILabel TapToAccelerate;
	public UILabel TapToFire;
	public UILabel Go;
	public UILabel SpeedUp;
	public UILabel GameOver;
	public UISprite	LifeBar;
	public UISprite AccelerateButton;
	public UISprite FireButton;
	public GameObject ContinueButton;
	public GameObject EndButton;
	public UITexture Background;
	public float InvulnerabilityTime = 6.0f;
	public float SpeedUpOriginalScale = 0.1f;
	public float SpeedUpFinalScale = 1.5f;
	public float LabelOffset;
	public GameObject[]	Airplanes = new GameObject[4];
	public Transform	StartPoint;
	public Transform	GamePlayPoint;
	public float TimeBeforeDeath = 3.0f;
	public float EnemyMinSpawnTime = 1.0f;	// Min enemy spawn time.
	public float EnemyMaxSpawnTime = 3.0f;	// Max enemy spawn time.
	public float CameraMinFovWhenAcceleration = 70.0f; // Minimum camera field of view when accelerating.
	public float CameraMaxFovWhenAcceleration = 80.0f; // Maximum camera field of view when accelerating.
	public float CameraFovIncrement = 15.0f;	// Camera field of view increment value.
	public float ScoreUpdateTime = 0.07f;	// Score counter update time.
	public int   ScoreIncrement = 2;		// Score increment when player accelerates.
	public int   SpeedUpAchievedAt = 300;	// Score where speed is increased and label is showed (default 300 meters).
	public int   SpeedUpIncrement = 300;	// Each time speed is increased, meters that must be achieved for the next speed up (default 300 meters).
	public float SpeedIncrementWhenSpeedUp = 5.0f;	// Speed increment when "Speed Up" label is showed.
	
	private int		scoreCounter;				// Score counter.
	private int		AirplaneSelected;			// Integer to know which airplane is selected.
	private int		ScoreIncrementEnemy;		// Score increment when player destroys an enemy plane.
	private int 	touchID;					// Identifier of the finger / touch.
	private float	shakeAmount;				// Magnitude of shake.
    private float	totalTime;					// Float with total time counter.
	private float	totalTimeForGameOver;		// Float with total time counter.
	private float   waitTime;					// Float with a random time to spawn an enemy.
	private float	scoreUpdateTime;			// Score counter elapsed time.
	private float	fireCooldownTime;			// Time counter in seconds to not allow machine gun fire for several time.
	private float fireRate;						// Rate of fire.
	private float maxPlayerHealth;				// Maximum player health.
	private bool screenTouchedAccel;			// Screen tap accelerate flag.
	private bool screenTouchedFire;				// Screen tap fire flag.
	private bool startFireCooldown;				// Flag that indicate that fire cool down is started.
	private bool fadeOut;						// Fade out flag.
    private Ray	touchLocationRay;				// Position of the touch.
	private Vector3	cameraPosition;				// Main camera position.
	private Vector3 touchLocation;				// Touch location.
	private Notification message;				// Message to send OnSpawnEnemy notification.
	private BoolNotification boolMessageAccel;	// Message to send OnScreenTappedAccel notification.
	private BoolNotification boolMessageFire;	// Message to send OnScreenTappedFire notification.
	private GameState state;					// Game state.
	private FloatNotification floatMessage;		// Float message for "Speed Up" notification.
	private SceneFade sceneFade;				// Object to fade in/out the scene.
	private GameObject playerAirplane;			// Player airplane.
    // Use this for initialization
    void Awake()
	{
		// The fade is created in Awake and hidden, so it exists before Start decides whether to
		// fade in.
		GameObject o = Instantiate(FadeObject, Vector3.zero, Quaternion.identity) as GameObject;
		sceneFade = o.GetComponent<SceneFade>();
		sceneFade.HideFade();
	}

	void Start ()
	{
		scoreCounter = 0;
		ScoreIncrementEnemy = 50;
		shakeAmount = 0;
		totalTime = 0;
		totalTimeForGameOver = 0;
		waitTime = Random.Range(EnemyMinSpawnTime, EnemyMaxSpawnTime);
		scoreUpdateTime = 0;
		fireCooldownTime = 0;
		fireRate = 0.1f;
		screenTouchedAccel = false;
		screenTouchedFire = false;

		cameraPosition = GameCamera.transform.position;
		
		message = new Notification(NotificationType.OnSpawnEnemy);
		boolMessageAccel = new BoolNotification(NotificationType.OnTouchedScreenAccel, false);
		boolMessageFire = new BoolNotification(NotificationType.OnTouchedScreenFire, false);
		floatMessage = new FloatNotification(NotificationType.OnSpeedUp, 0f);
		
		state = GameState.OnIntro;
		
		AirplaneSelected = SingletonPlayerPref.Instance.PlayerAirplane;
		
		if (SingletonPlayerPref.Instance.ShouldFadeIn)
		{
			sceneFade.FadeIn(fadeInOutTime);
		}
		
		// Each label needs at least two TweenAlpha components. Index 0 fades in here, and index 1
		// fades out later in OnTapToAccelerateFirstTweenerFinished.
		TweenAlpha[] alphaTweeners = TapToAccelerate.GetComponents<TweenAlpha>();
		
		alphaTweeners[0].from = 0f;
		alphaTweeners[0].to = 1f;
		
		alphaTweeners = TapToFire.GetComponents<TweenAlpha>();
		
		alphaTweeners[0].from = 0f;
		alphaTweeners[0].to = 1f;
		
		// Puts Go just past the right edge. A width of 800 and a label width of 200 give x = 500 +
		// LabelOffset.
		Go.transform.localPosition = new Vector3((Screen.width + Go.width) / 2f + LabelOffset, 0, 0);
		TweenPosition[] positionTweeners = Go.GetComponents<TweenPosition>();
		
		positionTweeners[0].from = Go.transform.localPosition;
		
		SpeedUp.transform.localScale = new Vector3(SpeedUpOriginalScale, SpeedUpOriginalScale, SpeedUpOriginalScale);
		TweenScale scaleTweener = SpeedUp.GetComponent<TweenScale>();
		
		scaleTweener.from = SpeedUp.transform.localScale;
		scaleTweener.to = new Vector3 (SpeedUpFinalScale, SpeedUpFinalScale, SpeedUpFinalScale);
		
        // AirplaneSelected is used as an index, so it must stay below Airplanes.Length.
        playerAirplane = Instantiate(Airplanes[AirplaneSelected], StartPoint.position, StartPoint.rotation) as GameObject;
		
		
		PlayerControls plControls = playerAirplane.GetComponent<PlayerControls>();
		
		plControls.StartPosition = StartPoint;
		plControls.GamePlayPosition = GamePlayPoint;
		plControls.GameCamera = GameCamera;
		
		playerAirplane.transform.parent = this.transform;
		
		// Full health is read before Init. It turns incoming damage into a fraction of the life
		// bar.
		maxPlayerHealth = plControls.HP;
		plControls.Init();
		
		// Every listener added here has a matching removeListener in OnDestroy.
		NotificationCenter.defaultCenter.addListener(this.OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.addListener(this.OnEnemyDestroyed, NotificationType.OnEnemyDestroyed);
		NotificationCenter.defaultCenter.addListener(this.OnPlayerReceiveDamage, NotificationType.OnPlayerReceiveDamage);
		NotificationCenter.defaultCenter.addListener(this.OnIntroDone, NotificationType.OnIntroDone);
		NotificationCenter.defaultCenter.addListener(this.OnVideoShown, NotificationType.OnVideoShown);
	}

	void OnDestroy()
	{
		NotificationCenter.defaultCenter.removeListener(this.OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.removeListener(this.OnEnemyDestroyed, NotificationType.OnEnemyDestroyed);
		NotificationCenter.defaultCenter.removeListener(this.OnPlayerReceiveDamage, NotificationType.OnPlayerReceiveDamage);
		NotificationCenter.defaultCenter.removeListener(this.OnIntroDone, NotificationType.OnIntroDone);
		NotificationCenter.defaultCenter.removeListener(this.OnVideoShown, NotificationType.OnVideoShown);
	}
	
    void Update()
	{
		switch (state)
		{
		case GameState.OnGamePlay:
			// Spawn an enemy airplane every N seconds.
			totalTime += Time.deltaTime;
			// An enemy spawn is posted each time a random wait between EnemyMinSpawnTime and
			// EnemyMaxSpawnTime runs out.
			if (totalTime >= waitTime)
			{
				// From 1500 points on, multiple enemies spawn per wave. The spawn window is
				// overwritten to 0.5–2 s and keeps those values after a Continue.
				if (scoreCounter < 1500)
				{
					message.Type = NotificationType.OnSpawnEnemy;
				}
				else
				{
					message.Type = NotificationType.OnSpawnMultipleEnemies;
					EnemyMinSpawnTime = 0.5f;
					EnemyMaxSpawnTime = 2f;
				}
				
				NotificationCenter.defaultCenter.postNotification(message);
				
				totalTime = 0;
				waitTime = Random.Range(EnemyMinSpawnTime, EnemyMaxSpawnTime);
			}
			
			// shakeAmount drops by one each frame, so a shake lasts frames, not seconds. At 60,
			// each axis moves by up to ±0.06 units.
			if (shakeAmount > 0)
			{
				shakeAmount--;
				GameCamera.transform.position = cameraPosition + new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f) * shakeAmount * 0.002f;
			}
			
			// A fire tap stays active for only fireRate (0.1 s). Then false is posted and a new
			// tap can fire again.
			if (startFireCooldown)
			{
				fireCooldownTime += Time.deltaTime;
				if (fireCooldownTime > fireRate)
				{
					screenTouchedFire = false;
					boolMessageFire.varBool = screenTouchedFire;
					NotificationCenter.defaultCenter.postNotification(boolMessageFire);
					
					startFireCooldown = false;
					fireCooldownTime = 0f;
				}
			}
			
			// Points are added every ScoreUpdateTime: 1 point, or ScoreIncrement while
			// accelerating. The defaults give about 14 points per second, or 28. Leftover time is
			// dropped on reset.
			scoreUpdateTime += Time.deltaTime;
			if (scoreUpdateTime >= ScoreUpdateTime)
			{
				scoreCounter += (screenTouchedAccel ? ScoreIncrement : 1);
				ScoreLabel.text = scoreCounter.ToString();
				scoreUpdateTime = 0f;
			}
			
			// Moving the threshold up makes each speed-up fire once: 300, 600, 900. At most one
			// threshold is crossed per frame, so a big jump from kills catches up over later
			// frames.
			if (scoreCounter >= SpeedUpAchievedAt)
			{
				SpeedUpAchievedAt += SpeedUpIncrement;
				floatMessage.varFloat = SpeedIncrementWhenSpeedUp;
				NotificationCenter.defaultCenter.postNotification(floatMessage);
				OnSpeedUpReached();
				// Starts at the stored achievement count, so unlocked achievements are not sent
				// again. Achievements are only checked at speed-up moments.
				for (int i = SingletonPlayerPref.Instance.PlayerAchievements; i < AppEventHandler.AchievementPoints.Length; i++)
				{
					if (scoreCounter >= AppEventHandler.AchievementPoints[i])
					{
						if (AppEventHandler.IsPlayerGameCenterAuthenticated())
						{
							SA_Singleton<GooglePlayManager>.instance.UnlockAchievement(AppEventHandler.Achievements[i]);
						}
						
						SingletonPlayerPref.Instance.PlayerAchievements = i + 1;
					}
				}
			}
			
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				
				touchLocationRay = GameCamera.ScreenPointToRay(touch.position);
				// The touch is placed 4.5 units along the camera ray. Left or right is decided by
				// that point's world x, not by the screen x.
				touchLocation = touchLocationRay.origin + touchLocationRay.direction * 4.5f;
				
				if (touch.phase == TouchPhase.Began)
				{
					// Tap right screen for fire.

					
					if (touchLocation.x > 0)
					{
						// A new shot starts only when no cooldown is running.
						if (Mathf.Approximately(fireCooldownTime, 0) && !startFireCooldown)
						{
							screenTouchedFire = true;
							boolMessageFire.varBool = screenTouchedFire;
							NotificationCenter.defaultCenter.postNotification(boolMessageFire);
							startFireCooldown = true;
						}
					}
					else if (!screenTouchedAccel)
					{
						audio.Play();
						screenTouchedAccel = true;
						boolMessageAccel.varBool = screenTouchedAccel;
						NotificationCenter.defaultCenter.postNotification(boolMessageAccel);
						// The finger is remembered so that only its release stops acceleration.
						touchID = touch.fingerId;
					}
					
					
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					// If any other finger is released, it ends an active fire tap instead.
					if (screenTouchedAccel && (touchID == touch.fingerId))
					{
						screenTouchedAccel = false;
						boolMessageAccel.varBool = screenTouchedAccel;
						NotificationCenter.defaultCenter.postNotification(boolMessageAccel);
					}
					else if (screenTouchedFire)
					{
						screenTouchedFire = false;
						boolMessageFire.varBool = screenTouchedFire;
						NotificationCenter.defaultCenter.postNotification(boolMessageFire);
					}
				}
			}
			
			// The field of view eases between min and max at CameraFovIncrement degrees per
			// second. It can pass a limit by one frame's step.
			if (screenTouchedAccel)
			{
				if (GameCamera.fieldOfView < CameraMaxFovWhenAcceleration)
				{
					GameCamera.fieldOfView += CameraFovIncrement * Time.deltaTime;
				}
			}
			else
			{
				if (GameCamera.fieldOfView > CameraMinFovWhenAcceleration)
				{
					GameCamera.fieldOfView -= CameraFovIncrement * Time.deltaTime;
				}
			}
			break;
		case GameState.OnGameOver:
			totalTimeForGameOver += Time.deltaTime;
			// fadeOut is set fadeInOutTime before the end; with the defaults that is 2.75 s. The
			// else means the game-over UI appears on a later frame.
			if (!fadeOut && totalTimeForGameOver >= TimeBeforeDeath - fadeInOutTime)
			{
				fadeOut = true;
			}
			else if (totalTimeForGameOver >= TimeBeforeDeath)
			{
				Background.gameObject.SetActive(true);
				GameOver.gameObject.SetActive(true);
				ContinueButton.SetActive(true);
				EndButton.SetActive(true);
				
				AccelerateButton.gameObject.SetActive(false);
				FireButton.gameObject.SetActive(false);
				LifeBar.gameObject.transform.parent.gameObject.SetActive(false);
				
				// Force layout refresh.
				retinaProUtil.sharedInstance.refreshAllWidgetsPixelPerfect(Panel);
				UIPanel widgetPanel = Panel.GetComponent<UIPanel>();
                if( widgetPanel != null )
                    widgetPanel.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
				// The background is stretched to the full screen size in pixels.
				Background.width = Screen.width;
				Background.height = Screen.height;
				
				// Leaving OnGameOver makes this block run only once.
				state = GameState.OnWaitingUserResponse;
			}
			break;
		}
    }
	
	/// <summary>
	/// Method triggered when player is destroyed.
	/// </summary>
	void OnPlayerDestroyed(Notification note)
	{
		state = GameState.OnGameOver;
		LifeBar.fillAmount = 0;
	}
	
	// Enemy destroyed methods.
	/// <summary>
	/// Method triggered when enemy is destroyed.
	/// </summary>
	void OnEnemyDestroyed(Notification note)
	{
		// Kills score only during gameplay, so hits that land after death add no points.
		if (state == GameState.OnGamePlay)
		{
			scoreCounter += ScoreIncrementEnemy;
			ScoreLabel.text = scoreCounter.ToString();
		}
	}
	
	/// <summary>
	/// On player receive damage.
	/// </summary>
	void OnPlayerReceiveDamage(Notification note)
	{
		// A hit shakes the camera for 10 to 60 frames.
		shakeAmount = 50*Random.value + 10;
		
		// Damage must arrive as a FloatNotification, or the cast throws. 20 damage against 100 HP
		// removes 0.2 of the bar.
		float damage = ((FloatNotification)note).varFloat / maxPlayerHealth;
		
		LifeBar.fillAmount -= damage;
	}
	
	/// <summary>
	/// Raises the intro done event.
	/// </summary>
	void OnIntroDone(Notification note)
	{
		state = GameState.OnGamePlay;
	}
	
	/// <summary>
	/// OnVideoShown is called with the result of the rewarded video offered to continue the game.
	/// </summary>
	void OnVideoShown(Notification note)
	{
		BoolNotification noteVar = (BoolNotification)note;
		
		// true means the video was watched and the run continues. false shows a message, and
		// closing it returns to the menu.
		if(noteVar.varBool)
		{
			Continue();
		}
		else
		{
			AndroidMessage msg = AndroidMessage.Create("MC Airplane Racing Games", "Sorry! there are no videos available at the moment.");
			msg.addEventListener("complete", OnMessageClose);
		}
	}
	
	/// <summary>
	/// Raises the tap to accelerate first tweener finished event.
	/// </summary>
	public void OnTapToAccelerateFirstTweenerFinished()
	{
		// Starts the index 1 fade-out after the index 0 fade-in finishes.
		TweenAlpha[] alphaTweeners = TapToAccelerate.GetComponents<TweenAlpha>();
		
		alphaTweeners[1].from = 1f;
		alphaTweeners[1].to = 0f;
		alphaTweeners[1].enabled = true;
		
		alphaTweeners = TapToFire.GetComponents<TweenAlpha>();
		
		alphaTweeners[1].from = 1f;
		alphaTweeners[1].to = 0f;
		alphaTweeners[1].enabled = true;
	}
	
	/// <summary>
	/// Raises the tap to accelerate second tweener finished event.
	/// </summary>
	public void OnTapToAccelerateSecondTweenerFinished()
	{
		TweenPosition[] positionTweeners = Go.GetComponents<TweenPosition>();
		positionTweeners[0].enabled = true;
		
		// The labels are destroyed here, so their tweener callbacks must not fire again.
		NGUITools.Destroy(TapToAccelerate.gameObject);
		NGUITools.Destroy(TapToFire.gameObject);
	}
	
	/// <summary>
	/// Raises the go finished event.
	/// </summary>
	public void OnGoFirstTweenerFinished()
	{
		TweenPosition[] positionTweeners = Go.GetComponents<TweenPosition>();
		// The exit starts where the entry ended and moves to the mirrored position past the left
		// edge.
		positionTweeners[1].from = Go.transform.localPosition;
		positionTweeners[1].to = new Vector3(-((Screen.width + Go.width) / 2f + LabelOffset), 0, 0);
		positionTweeners[1].enabled = true;
	}
	
	/// <summary>
	/// Raises the go finished event.
	/// </summary>
	public void OnGoSecondTweenerFinished()
	{
		NGUITools.Destroy(Go.gameObject);
	}
	
	/// <summary>
	/// Speed up reached event.
	/// </summary>
	private void OnSpeedUpReached()
	{
		SpeedUp.gameObject.SetActive(true);
		TweenScale scaleTweener = SpeedUp.GetComponent<TweenScale>();
		scaleTweener.PlayForward();
		SpeedUpAudio.Play();
	}
	
	/// <summary>
	/// Raises the speed up tweener finished event.
	/// </summary>
	public void OnSpeedUpTweenerFinished()
	{
		SpeedUp.gameObject.SetActive(false);
		TweenScale scaleTweener = SpeedUp.GetComponent<TweenScale>();
		// Rewinds the tween so the next speed-up grows from SpeedUpOriginalScale again.
		scaleTweener.ResetToBeginning();
	}
	
	/// <summary>
	/// Method triggered when a clickable object is touched or clicked.
	/// </summary>
	public void OnClick()
	{
		// Posting false when no video is available sends OnVideoShown down its failure path.
		BoolNotification noteVar = new BoolNotification(NotificationType.OnVideoShown, false);	// Click ContinueButton was false by default.
		
		if ((UICamera.currentTouch != null) && (UICamera.currentTouch.current != null))
		{
			// Buttons are told apart by GameObject name, so renaming them in the scene breaks this
			// switch.
			string dispatcher = UICamera.currentTouch.current.name;
			
			switch(dispatcher)
			{
				case "ContinueButton":
					if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
					{
						if ( HZIncentivizedAd.isAvailable("continue-free") )
                		{
                			noteVar.varBool = true;
							HZIncentivizedAd.show("continue-free");
                		}
						else
						{
							noteVar.varBool = false;
							NotificationCenter.defaultCenter.postNotification(noteVar);
						}
					}
					else	// If in Windows Phone or Desktop.
					{
						Continue();
					}
					break;
					
				case "EndButton":
					// The menu loads only after the fade has had fadeInOutTime to play. The
					// interstitial is skipped when NoAdsPurchased is not 0.
					sceneFade.FadeOut(fadeInOutTime);
					if (SingletonPlayerPref.Instance.NoAdsPurchased == 0)
					{
						HZInterstitialAd.show("score-menu");
					}
					Invoke ("LoadMainMenu", fadeInOutTime);
					break;
			}
		}
	}
	
	/// <summary>
	/// Loads the main menu.
	/// </summary>
	void LoadMainMenu()
	{
		// The final score is saved before the scene changes, for the main menu to read.
		SingletonPlayerPref.Instance.ActualScore = scoreCounter;
		Application.LoadLevel("MainMenu");
	}
	
	/// <summary>
	/// Raises the message close event.
	/// </summary>
	/// <param name="e">The event.</param>
	void OnMessageClose(CEvent e)
	{
		(e.dispatcher as AndroidMessage).removeEventListener("complete", OnMessageClose);
		
		// Here the ad is not shown at once. It is flagged, and MainMenu.Start shows it after the
		// menu loads.
		sceneFade.FadeOut(fadeInOutTime);
		if (SingletonPlayerPref.Instance.NoAdsPurchased == 0)
		{
			SingletonPlayerPref.Instance.ShowAdRequested = true;
		}
		Invoke ("LoadMainMenu", fadeInOutTime);
	}
	
	/// <summary>
	/// Continue this instance.
	/// </summary>
	private void Continue()
	{
		// Timers, input flags and the fade are reset. Score, the speed-up threshold and the spawn
		// window are kept, so the run resumes at the same difficulty.
		totalTime = 0;
		totalTimeForGameOver = 0;
		waitTime = Random.Range(EnemyMinSpawnTime, EnemyMaxSpawnTime);
		scoreUpdateTime = 0;
		shakeAmount = 0f;
		fireCooldownTime = 0;
		LifeBar.fillAmount = 1;
		screenTouchedAccel = false;
		screenTouchedFire = false;
		startFireCooldown = false;
		fadeOut = false;
		
		state = GameState.OnGamePlay;
		
		PlayerControls plControls = playerAirplane.GetComponent<PlayerControls>();
		// The player gets InvulnerabilityTime seconds of protection on respawn.
		plControls.Continue(InvulnerabilityTime);
		
		Background.gameObject.SetActive(false);
		GameOver.gameObject.SetActive(false);
		ContinueButton.SetActive(false);
		EndButton.SetActive(false);
		AccelerateButton.gameObject.SetActive(true);
		FireButton.gameObject.SetActive(true);
		LifeBar.gameObject.transform.parent.gameObject.SetActive(true);
	}
}
