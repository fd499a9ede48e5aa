/*
 * Ties the sound and language sliders to Gaminfo and PlayerPrefs; any slider value above zero is
 * stored as 1, else 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting : MonoBehaviour {
	public Slider soundSlider;
	public Slider langSlider;
	public GameObject gamemode;

	// Use this for initialization
	void Start () {
		soundSlider.value = Gaminfo.sound;
		langSlider.value = Gaminfo.lang;
	}

	public void ChangeSound(){
		if (soundSlider.value > 0) {
			Gaminfo.sound = 1;
		} else {
			Gaminfo.sound = 0;
		}
		PlayerPrefs.SetInt ("sound", Gaminfo.sound);
	}

	public void ChangeLang(){
		if (langSlider.value > 0) {
			Gaminfo.lang = 1;
		} else {
			Gaminfo.lang = 0;
		}
		PlayerPrefs.SetInt ("lang", Gaminfo.lang);
	}

	public void CloseSetting(){
		gameObject.SetActive (false);
		// Runs gamemode's ChangeLang method after closing, so that object can react to the
		// language just chosen.
		gamemode.SendMessage ("ChangeLang");
	}
}
