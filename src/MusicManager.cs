/*
 * Wraps the object's AudioSource and keeps the object alive across scene loads, so music playback
 * continues between scenes.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	private AudioSource musicSource;

	void Awake()
	{
		musicSource = gameObject.GetComponent<AudioSource>();
		DontDestroyOnLoad(gameObject);
	}

	public void PlayMusic()
	{
		musicSource.Play();
	}

	public void PauseMusic()
	{
		musicSource.Pause();
	}

	public void StopMusic()
	{
		musicSource.Stop();
	}
	
	public bool IsMusicPlaying()
	{
		return musicSource.isPlaying;
	}
}
