/*
 * Keeps a single sound player alive across scene loads; any later copy destroys its own
 * GameObject.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static SoundManager instance = null;
	public AudioClip[] efxSounds;
	public AudioSource efxSource;

	void Awake() {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);
	}

	public void PlaySound(int soundNo){
		// Does nothing while Gaminfo.sound is 0; otherwise soundNo is recorded and must be a valid
		// index into efxSounds.
		if (Gaminfo.sound == 0) {
			return;
		}
		Gaminfo.soundno = soundNo;
		efxSource.clip = efxSounds[soundNo];
		efxSource.Play();
	}

	public void StopSound(){
		efxSource.Stop();
	}
}
