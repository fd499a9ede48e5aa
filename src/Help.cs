/*
 * Shows one of six help pages in the window win and picks the title and description texts for the
 * current language plus the matching image; CloseWin hides it again. Helpselect.goHelp sends an
 * initHelp message carrying the page index as a string.
 */
using UnityEngine;
using UnityEngine.UI;
using GUIAnimator;

public class Help : MonoBehaviour {
	public GameObject win;
	
	// Use this for initialization
	void Start () {
	}
		
	// no : 0~5
	private void initHelp(string no) {
		win.SetActive(true);
		// Language 0 shows the TextKo objects and hides the Text ones; any other value does the
		// reverse.
		if (Gaminfo.lang == 0) {
			GameObject texttitle = win.transform.Find("Title/Text").gameObject;
			texttitle.SetActive(false);
			texttitle = win.transform.Find("Title/TextKo").gameObject;
			texttitle.SetActive(true);

			for (int i = 0; i < 6; i++) {
				GameObject go = win.transform.Find("Desc/Text"+i).gameObject;
				go.SetActive(false);
				go = win.transform.Find("Desc/TextKo"+i).gameObject;

				// Convert.ToInt32 throws on a non-integer string, and an index outside 0..5 leaves
				// every description hidden.
				if (System.Convert.ToInt32(no) == i) {
					go.SetActive(true);
				} else {
					go.SetActive(false);
				}
			}
			 
		} else {
			GameObject texttitle = win.transform.Find("Title/TextKo").gameObject;
			texttitle.SetActive(false);
			texttitle = win.transform.Find("Title/Text").gameObject;
			texttitle.SetActive(true);
			for (int i = 0; i < 6; i++) {
				GameObject go = win.transform.Find("Desc/TextKo"+i).gameObject;
				go.SetActive(false);
				go = win.transform.Find("Desc/Text"+i).gameObject;

				if (System.Convert.ToInt32(no) == i) {
					go.SetActive(true);
				} else {
					go.SetActive(false);
				}
			}
		} 

		// Images follow the same index whatever the language.
		for (int i = 0; i < 6; i++) {
			GameObject go = win.transform.Find("Image"+i).gameObject;
			
			if (System.Convert.ToInt32(no) == i) {
				go.SetActive(true);
			} else {
				go.SetActive(false);
			}
		} 

	}

	// button event
	public void CloseWin() {
		SoundManager.instance.PlaySound(7);
		// Hides the GameObject this component sits on; win is not touched here.
		this.gameObject.SetActive(false);
	}
}
