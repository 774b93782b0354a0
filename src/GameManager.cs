/*
 * Holds the single game-wide manager. Its Music and SFX setters start or stop their audio sources.
 * Its IsPaused setter freezes or resumes the game through Time.timeScale.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public static GameManager Shared;
	public AudioSource MusicSource;
	public AudioSource SFXSource;

	private bool isPaused;
	private bool music;
	private bool sfx;

	public bool Music
	{
		get { return music; }
		set
		{
			music = value;

			if (music)
				MusicSource.Play ();
			else
				MusicSource.Stop ();
		}
	}

	public bool SFX
	{
		get { return sfx; }
		set
		{
			sfx = value;

			if (sfx)
				SFXSource.Play ();
			else
				SFXSource.Stop ();
		}
	}

	public bool IsPaused
	{
		get { return isPaused; }
		set
		{
			isPaused = value; 
			// A timeScale of 0 stops Time.deltaTime-driven motion and scaled WaitForSeconds
			// coroutines until it is set back to 1.
			Time.timeScale = isPaused ? 0 : 1;
		}	
	}

	void Awake ()
	{
		if (Shared != null)
		{
			Destroy (gameObject);
			return;
		}

		Shared = this;
	}
}
