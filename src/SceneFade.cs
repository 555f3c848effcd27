using UnityEngine;

/// <summary>
/// Fades the full-screen widget of its own object: in from opaque to clear, out from clear to
/// opaque. OnFadeOutDone is posted when a fade-out ends.
/// </summary>
public class SceneFade : MonoBehaviour
{
	public float FadeTime = 0.5f;	// Time of the fades called without one.

	private TweenAlpha fadeTweener;

	void Awake()
	{
		fadeTweener = gameObject.AddComponent<TweenAlpha>();
		fadeTweener.enabled = false;
		EventDelegate.Add(fadeTweener.onFinished, OnFadeFinished);
	}

	/// <summary>
	/// Clears the widget at once.
	/// </summary>
	public void HideFade()
	{
		fadeTweener.enabled = false;
		GetComponent<UIWidget>().alpha = 0f;
	}

	public void FadeIn()
	{
		FadeIn(FadeTime);
	}

	public void FadeIn(float time)
	{
		Fade(1f, 0f, time);
	}

	public void FadeOut()
	{
		FadeOut(FadeTime);
	}

	public void FadeOut(float time)
	{
		Fade(0f, 1f, time);
	}

	private void Fade(float from, float to, float time)
	{
		fadeTweener.from = from;
		fadeTweener.to = to;
		fadeTweener.duration = time;
		fadeTweener.ResetToBeginning();
		fadeTweener.PlayForward();
	}

	private void OnFadeFinished()
	{
		if (fadeTweener.to > 0f)
		{
			NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnFadeOutDone));
		}
	}
}
