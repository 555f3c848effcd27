using UnityEngine;

/// <summary>
/// The player's airplane: its intro flight, its health and the hits it takes.
/// </summary>
public class PlayerControls : MonoBehaviour
{
	public Transform StartPosition;
	public Transform GamePlayPosition;
	public Camera GameCamera;
	public float HP = 100.0f;			// Health; full at the start.
	public float IntroTime = 2.0f;		// Time of the flight from StartPosition to GamePlayPosition.

	private float maxHP;				// Full health.
	private float introTime;			// Time flown in the intro.
	private float invulnerableTime;		// Time left in which hits are ignored.
	private bool onIntro;				// Intro flight flag.

	/// <summary>
	/// Starts the intro flight. OnIntroDone is posted on arrival.
	/// </summary>
	public void Init()
	{
		maxHP = HP;
		introTime = 0f;
		onIntro = true;
		transform.position = StartPosition.position;
	}

	void Update()
	{
		if (onIntro)
		{
			introTime += Time.deltaTime;
			transform.position = Vector3.Lerp(StartPosition.position, GamePlayPosition.position, introTime / IntroTime);
			if (introTime >= IntroTime)
			{
				onIntro = false;
				NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnIntroDone));
			}
		}
		
		if (invulnerableTime > 0f)
		{
			invulnerableTime -= Time.deltaTime;
		}
	}

	/// <summary>
	/// A hit: ignored while invulnerable or once destroyed. At 0 HP the airplane is destroyed.
	/// </summary>
	public void ReceiveDamage(float damage)
	{
		if (invulnerableTime > 0f || HP <= 0f)
		{
			return;
		}
		
		HP -= damage;
		NotificationCenter.defaultCenter.postNotification(new FloatNotification(NotificationType.OnPlayerReceiveDamage, damage));
		if (HP <= 0f)
		{
			NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPlayerDestroyed));
		}
	}

	/// <summary>
	/// Full health again, and hits are ignored for the given seconds.
	/// </summary>
	public void Continue(float seconds)
	{
		HP = maxHP;
		invulnerableTime = seconds;
	}
}
