/*
 * Runs the startup screen. Start loads the saved asdfgh, lang and sound values into Gaminfo, shows
 * the matching title and activates Google Play Games. After a 3-second logo, Update polls the
 * AdManager until checkLoad is positive, then shows the touch prompt or the login buttons. A
 * finished touch while the prompt shows loads the menu, and either sign-in path saves loginState
 * and shows the prompt.
 */
using UnityEngine;
using System.Collections; 
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class Title : MonoBehaviour {
	public ParticleSystem particle;
	public GameObject logo;
	public GameObject loading;
	public GameObject touch;
	public GameObject GoogleLogin;
	public GameObject GuestLogin;
	public GameObject AdMgr;

	public GameObject Ball;

	private bool bReady;
	private bool bCheckAd;

	// Use this for initialization
	void Start () {
		// Keeps the screen from dimming while the title waits for input.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if (PlayerPrefs.HasKey ("asdfgh")) {
			Gaminfo.asdfgh = PlayerPrefs.GetInt ("asdfgh");
		}
		Debug.Log ("Gaminfo.asdfgh=" + Gaminfo.asdfgh);
		if (Gaminfo.asdfgh > 0) {
			AdManager admgr = AdMgr.GetComponent<AdManager> ();
			admgr.HideBanner ();
		}

		if (PlayerPrefs.HasKey ("lang")) {
			Gaminfo.lang = PlayerPrefs.GetInt ("lang");
		} else {
			// With no saved choice, a Korean system language selects 0 and any other selects 1,
			// and the result is saved for later launches.
			if (Application.systemLanguage.ToString() == "Korean") {
				Gaminfo.lang = 0;
			} else {
				Gaminfo.lang = 1;
			}
			PlayerPrefs.SetInt ("lang", Gaminfo.lang);
		}

		if (Gaminfo.lang == 0) {
			GameObject gc = transform.Find ("title").gameObject;
			gc.SetActive (false);
			gc = transform.Find ("titleKo").gameObject;
			gc.SetActive (true);
		} else {
			GameObject gc = transform.Find ("titleKo").gameObject;
			gc.SetActive (false);
			gc = transform.Find ("title").gameObject;
			gc.SetActive (true);
		}

		// Sound defaults to on and is saved when no preference exists yet.
		Gaminfo.sound = 1;
		if (PlayerPrefs.HasKey ("sound")) {
			Gaminfo.sound = PlayerPrefs.GetInt ("sound");
		} else {
			PlayerPrefs.SetInt ("sound", Gaminfo.sound);
		}

		StartCoroutine (showLogo ());

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
	}

	IEnumerator showLogo() {
		yield return new WaitForSeconds(3);
		logo.SetActive (false);
		particle.Play ();
		bReady = false;
		// Starts the ad polling in Update; touches do nothing until it succeeds and sets bReady.
		bCheckAd = true;
		this.Ball.SetActive (true);
	}

	IEnumerator checkReady() {
		yield return new WaitForSeconds(3);
		bReady = true;
	}

	// Update is called once per frame
	void Update () {
		if (bCheckAd) {
			AdManager admgr = AdMgr.GetComponent<AdManager> ();
			if (admgr.checkLoad () > 0) {
				bCheckAd = false;
				bReady = true;
				loading.SetActive (false);
				// A stored loginState (1 for Google, 2 for guest) skips the login buttons on later
				// launches.
				if (PlayerPrefs.HasKey ("loginState")) {
					touch.SetActive (true);
				} else {
					GoogleLogin.SetActive(true);
					GuestLogin.SetActive(true);
				}
			}
		}
		if (Input.touchCount > 0) {
			Touch t = Input.GetTouch(0);
			// Only a finished first touch advances to the menu, and only once ready and prompted.
			if (bReady && touch.activeSelf && t.phase == TouchPhase.Ended) {
				SoundManager.instance.PlaySound (5);
				SceneManager.LoadScene ("menu"); 
			}
		}
		if (this.Ball.activeSelf) {
			// Spins the ball about Y at 50 degrees per second.
			this.Ball.transform.Rotate(new Vector3(0, 50, 0) * Time.deltaTime);
		}
	}

	public void GoogleSignIn()
	{
		// The callback stores loginState 1 and swaps the login buttons for the touch prompt.
		Social.localUser.Authenticate((bool success) => {
			PlayerPrefs.SetInt ("loginState", 1);
			GoogleLogin.SetActive(false);
			GuestLogin.SetActive(false);
			touch.SetActive(true);
		});
	}

	public void GuestSignIn()
	{
		PlayerPrefs.SetInt ("loginState", 2);
		GoogleLogin.SetActive(false);
		GuestLogin.SetActive(false);
		touch.SetActive(true);
	}
}
