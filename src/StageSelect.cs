/*
 * Fills the stage-select screen for the current Gaminfo game mode and level. InitStageSelect sizes
 * the scroll panel, rebuilds one tile per stage as cleared, next-open or locked, and wires clicks
 * on playable tiles to startGame. startGame turns the chosen stage into a map number and loads the
 * game scene asynchronously behind the Loading panel; Escape or BackToLevel returns to the level
 * list.
 */
using System.Collections; 
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI; 
using UnityEngine.EventSystems;

public class StageSelect : MonoBehaviour {
	public GameObject LevelSelect;
	public GameObject panel;
	public GameObject Title;
	public GameObject Loading;

	public Transform pfCleared;
	public Transform pfLocked;
	public Transform pfUnlocked;

	AsyncOperation m_Async;

	// Use this for initialization
	void Start () {

	}
	
	void InitStageSelect () {
		Debug.Log ("StageSelect Start!!");

		GameObject gc = Title.transform.Find ("Text").gameObject;
		Text txt = gc.GetComponent<Text> ();
		txt.text = string.Format("Level {0:D2}", Gaminfo.levelselect+1);

		RectTransform panelRectTransform = panel.GetComponent<RectTransform>();
		int size = Gaminfo.stageCount [Gaminfo.gamemode] [Gaminfo.levelselect];
		int vsize = size / 4;
		if (size % 4 > 0) vsize++;

		// Rows of four are rounded up, and each row needs 158 units plus 40 overall: 20 stages
		// give 5 rows and 830, so the panel stretches down by the 105 beyond 725.
		float hsize = (vsize * 158) + 40 ;
		Debug.Log ("hsize=" + hsize + " rect.height=" + panelRectTransform.rect.height);
		if (hsize > 725) {
			float offset = hsize - 725;
			panelRectTransform.sizeDelta = new Vector2 (0, offset / 2);
			panelRectTransform.offsetMax = new Vector2 (0, 0);
			panelRectTransform.offsetMin = new Vector2 (0, -offset);
		} else {
			panelRectTransform.sizeDelta = new Vector2 (0, 0);
			panelRectTransform.offsetMax = new Vector2 (0, 0);
			panelRectTransform.offsetMin = new Vector2 (0, 0);
		}

		Transform obj;
		int cnt = 0;
		// cnt is the global index of this level's first stage, summed from the stage counts of
		// earlier levels.
		for (int i=0;i< Gaminfo.levelselect;i++){
			cnt += Gaminfo.stageCount [Gaminfo.gamemode] [i];
		}
		// Clears tiles from an earlier call so re-entering the screen does not stack duplicates.
		foreach (Transform child in panel.transform) {
			Object.Destroy (child.gameObject);
		}
		Debug.Log ("gamemode: " + Gaminfo.gamemode);
		Debug.Log ("openlevel: " + Gaminfo.openlevel[Gaminfo.gamemode]);
		for (int i = 0; i < size; i++) {
			// Stages below openlevel count as cleared, the one equal to it is the next playable,
			// and later ones stay locked with no label or click handler.
			if (cnt + i < Gaminfo.openlevel [Gaminfo.gamemode]) {
				// Tile i goes in column i%4 at x 150+140·column and row i/4 at y 940−140·row; i=5
				// lands at (290, 800).
				obj = Instantiate (pfCleared, new Vector3(150+ i%4 * 140, 940 - i/4 * 140, 0), Quaternion.identity, panel.transform);
				string key = string.Format ("{0}_{1}", Gaminfo.gamemode, cnt + i);
				int star = 0;
				if (PlayerPrefs.HasKey (key)) {
					star = PlayerPrefs.GetInt (key);
				}
				// The value saved under the key mode_index is a star count; stars numbered above
				// it are hidden.
				for (int j = 1; j <= 3; j++) {
					GameObject cObject = obj.Find (string.Format ("Star{0}", j)).gameObject;
					if (star < j) {
						cObject.SetActive (false);
					}
				}
			} else if (cnt + i == Gaminfo.openlevel [Gaminfo.gamemode]) {
				obj = Instantiate (pfUnlocked, new Vector3(150+ i%4 * 140, 940 - i/4 * 140, 0), Quaternion.identity, panel.transform);
			} else {
				obj = Instantiate (pfLocked, new Vector3(150+ i%4 * 140, 940 - i/4 * 140, 0), Quaternion.identity, panel.transform);
				continue;
			}
			gc = obj.transform.Find ("Text").gameObject;
			txt = gc.GetComponent<Text> ();
			txt.text = (i + 1).ToString ();

			// A fresh local for each iteration, so each click listener passes its own 0-based
			// stage index while the label shows i+1.
			string sel = string.Format ("{0}", i);
			EventTrigger trigger = obj.GetComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.PointerClick;
			entry.callback.AddListener ((eventData) => {
				startGame(sel);
			});
			trigger.triggers.Add (entry);

		}

		// Scrolls to the row holding the next open stage: 9 open stages into a level of 3 rows
		// gives move 2 and a position of 1−2/3 ≈ 0.33.
		int move = (Gaminfo.openlevel [Gaminfo.gamemode] - cnt)/4;
		GameObject.Find ("Canvas/StageSelect/ScrollView").GetComponent<ScrollRect> ().verticalNormalizedPosition = 1.0f - (float)move/vsize;
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			BackToLevel ();
		}
	}

	public void BackToLevel(){
		SoundManager.instance.PlaySound (7);
		LevelSelect.SetActive (true);
		gameObject.SetActive (false);
		// Sent after activating LevelSelect, so its InitLevelSelect runs on a live object.
		LevelSelect.SendMessage ("InitLevelSelect");
	}

	public void startGame(string sel)
	{
		SoundManager.instance.PlaySound (6);
		Gaminfo.stageselect = System.Int32.Parse (sel);
		Debug.Log ("startGame: Gaminfo.stageselect=" + Gaminfo.stageselect);
		int cnt = 0;
		for (int i=0;i< Gaminfo.levelselect && i < Gaminfo.stageCount [Gaminfo.gamemode] [Gaminfo.levelselect - 1];i++){
			cnt += Gaminfo.stageCount [Gaminfo.gamemode] [i];
		}
		// The map number is the global stage index: the summed earlier-level count plus the chosen
		// 0-based stage.
		Gaminfo.mapno = string.Format("{0}", cnt + Gaminfo.stageselect);
		Loading.SetActive (true);
		StartCoroutine (LoadGameScene ()); 
	}

	IEnumerator LoadGameScene() {
		m_Async = SceneManager.LoadSceneAsync("game");
		// Wait until the last operation completes
		yield return m_Async;
	}

}
