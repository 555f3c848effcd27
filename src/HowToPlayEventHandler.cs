/*
 * Registered as NGUI's generic event handler, it plays a click sound on click and loads GamePlay
 * with the scene fade-in turned off.
 */
using UnityEngine;

public class HowToPlayEventHandler : MonoBehaviour
{
	public AudioSource ClickAudio;

    // Use this for initialization
    void Start ()
	{
		UICamera.genericEventHandler = gameObject;
    }
	
    void OnClick()
	{
		ClickAudio.Play();
		
		SingletonPlayerPref.Instance.ShouldFadeIn = false;
		
		UICamera.genericEventHandler = null;
		Application.LoadLevel("GamePlay");
	}
}
