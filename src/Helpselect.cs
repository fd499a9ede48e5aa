/*
 * Drives the help menu. On start it swaps the title and six menu labels to their TextKo variants
 * when language 0 is set. The back button returns to the game-mode panel, and each menu button
 * opens the help window on one page.
 */
using UnityEngine;
using UnityEngine.UI;
using GUIAnimator;

public class Helpselect : MonoBehaviour {
	public GameObject Gamemode;
	public GameObject Help;

	// Use this for initialization
	void Start () {
		// For any language other than 0 nothing is changed, so the labels stay as the scene set
		// them.
		if (Gaminfo.lang == 0) {
			GameObject text = transform.Find("Title/Text").gameObject;
			text.SetActive(false);
			text = transform.Find("Title/TextKo").gameObject;
			text.SetActive(true);
			text = transform.Find("Menu1/Text").gameObject;
			text.SetActive(false);
			text = transform.Find("Menu1/TextKo").gameObject;
			text.SetActive(true);

			text = transform.Find("Menu2/Text").gameObject;
			text.SetActive(false);
			text = transform.Find("Menu2/TextKo").gameObject;
			text.SetActive(true);

			text = transform.Find("Menu3/Text").gameObject;
			text.SetActive(false);
			text = transform.Find("Menu3/TextKo").gameObject;
			text.SetActive(true);

			text = transform.Find("Menu4/Text").gameObject;
			text.SetActive(false);
			text = transform.Find("Menu4/TextKo").gameObject;
			text.SetActive(true);

			text = transform.Find("Menu5/Text").gameObject;
			text.SetActive(false);
			text = transform.Find("Menu5/TextKo").gameObject;
			text.SetActive(true);

			text = transform.Find("Menu6/Text").gameObject;
			text.SetActive(false);
			text = transform.Find("Menu6/TextKo").gameObject;
			text.SetActive(true);
		} 
	}

	// button event
	public void BackToMenu() {
		SoundManager.instance.PlaySound(7);
		Gamemode.SetActive(true);
		this.gameObject.SetActive(false);
	}

	// button event
	public void goHelp(string no) {
		SoundManager.instance.PlaySound(6);
		// Help is activated first because Unity's SendMessage is not delivered to inactive
		// objects.
		Help.SetActive(true);
		// SendMessage calls initHelp by name on every component of Help, private methods included;
		// no must be an integer string from 0 to 5 for a page to show.
		Help.SendMessage("initHelp", no);
	}
}
