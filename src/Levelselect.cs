/*
 * Builds the level list for the current game mode. InitLevelSelect resizes the scroll panel, works
 * out which level is in progress from the mode's cleared-stage total, removes old rows and spawns
 * one prefab row per level. Earlier levels show full progress, the current level shows its partial
 * count, and later ones show zero. Only rows up to the current level get a click listener, which
 * stores the index in Gaminfo.levelselect and hands over to the stage-select panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GUIAnimator;

public class Levelselect : MonoBehaviour {
	public GameObject Gamemode;
	public GameObject Stageselect;
	public GameObject panel; 
	public Transform pbMenu;
	
	// Use this for initialization
	void Start () {

	}

	private void InitLevelSelect() {
		RectTransform panelrt = panel.GetComponent<RectTransform>();
		// Each row takes 120 units plus 40 for the bottom margin; for example, 8 levels give
		// 8*120+40 = 1000.
		float panelheight = (Gaminfo.stageCount[Gaminfo.gamemode].Length * 120f) + 40f;// bottom margin=40
		// Above 725 the excess extends the panel downward: with 1000, more is 275, the bottom
		// offset ends at -275 and the top stays on its anchor.
		if (panelheight > 725f) {
			float more = panelheight - 725f;
			panelrt.sizeDelta = new Vector2(0f, more/2);
			panelrt.offsetMax = new Vector2(0f, 0f);
			panelrt.offsetMin = new Vector2(0f, -(more)); 
		} else {
			panelrt.sizeDelta = new Vector2(0f, 0f);
			panelrt.offsetMax = new Vector2(0f, 0f);
			panelrt.offsetMin = new Vector2(0f, 0f);  
		}

		Debug.Log("Level select gamemode=" + Gaminfo.gamemode);

		// openlevel counts cleared stages across the whole mode. Subtracting each level's stage
		// count finds the first level that is not finished. For example with counts {10,10} and 10
		// cleared, level 0 leaves 0 and level 1 goes to -10, so level=1. Once every level is
		// finished, the last level stays open.
		int openlevel = Gaminfo.openlevel[Gaminfo.gamemode];
		int level = 0;
		for (int i = 0; i < Gaminfo.stageCount[Gaminfo.gamemode].Length; i++) {
			openlevel -= Gaminfo.stageCount[Gaminfo.gamemode][i];
			if (openlevel<0 || i==Gaminfo.stageCount[Gaminfo.gamemode].Length-1) {
				level = i; break;
			}
		}
		Debug.Log("cleared level=" + level);

		// Reloaded because the loop above used it up. Each row then subtracts the previous level's
		// stages so that at the current level it holds the stages cleared inside that level. With
		// counts {10,10} and 13 cleared, row 1 shows 13-10 = 3, giving 3/10.
		openlevel = Gaminfo.openlevel[Gaminfo.gamemode];
		Debug.Log("cleared stage=" + openlevel);

		foreach(Transform child in panel.transform) {
			Debug.Log("child=" + child.name);
			// Destroy takes effect at the end of the frame, so iterating the children while
			// destroying them does not skip any.
			Destroy(child.gameObject);
		}

		for (int i = 0; i < (Gaminfo.stageCount[Gaminfo.gamemode].Length); i++) {
			Debug.Log("i=" + i);
			// create menu
			Transform sMenuTransform = Instantiate(pbMenu, 
					new Vector3(360f, 940-(i*120f), 0f), 
					Quaternion.identity, panel.transform);

			GameObject go = sMenuTransform.transform.Find("Text").gameObject;
			Text goText = go.GetComponent<Text>();
			goText.text = string.Format("Level {0:D2}", (i+1));

			if (i>0) {
				openlevel -= Gaminfo.stageCount[Gaminfo.gamemode][i-1];
			}

			// Levels before the current one are shown as fully cleared, for example 10/10.
			if (i<level) {
				// sel is declared inside the loop body, so each lambda captures its own index
				// string rather than the final i.
				string sel = string.Format("{0}", i);
				EventTrigger trigger = sMenuTransform.GetComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerClick;
				entry.callback.AddListener( (eventData) => { selectLv(sel); } );
				trigger.triggers.Add(entry);

				go = sMenuTransform.transform.Find("Progress").gameObject;
				goText = go.GetComponent<Text>();
				goText.text = string.Format("{0}/{1}", Gaminfo.stageCount[Gaminfo.gamemode][i], Gaminfo.stageCount[Gaminfo.gamemode][i]);

				go = sMenuTransform.transform.Find("lock").gameObject;
				go.SetActive(false);
			} else if (i==level) {
				string sel = string.Format("{0}", i);
				EventTrigger trigger = sMenuTransform.GetComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerClick;
				entry.callback.AddListener( (eventData) => { selectLv(sel); } );
				trigger.triggers.Add(entry);

				go = sMenuTransform.transform.Find("Progress").gameObject;
				goText = go.GetComponent<Text>();
				goText.text = string.Format("{0}/{1}", openlevel, Gaminfo.stageCount[Gaminfo.gamemode][i]);

				go = sMenuTransform.transform.Find("lock").gameObject;
				go.SetActive(false);
			} else {
				go = sMenuTransform.transform.Find("Progress").gameObject;
				goText = go.GetComponent<Text>();
				goText.text = string.Format("{0}/{1}", 0, Gaminfo.stageCount[Gaminfo.gamemode][i]);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Escape acts like the back button.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			BackToMenu();
		}
	}

	// button event
	public void selectLv(string sel) {
		SoundManager.instance.PlaySound(6);
		// int.Parse throws on a non-integer; the listeners built above pass the row index.
		Gaminfo.levelselect = int.Parse(sel);
		Stageselect.SetActive(true);
		// Stageselect is activated before the message so that SendMessage reaches it.
		Stageselect.SendMessage("InitStageSelect");
		this.gameObject.SetActive(false);
	}

	// button event
	public void BackToMenu() {
		SoundManager.instance.PlaySound(7);
		Gamemode.SetActive(true);
		this.gameObject.SetActive(false);
	}
}
