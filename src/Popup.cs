/*
 * On start, shows the Korean or English payment result panel depending on Gaminfo.lang (0 picks
 * winKo), and sets its Msg text to success when Gaminfo.asdfgh is above zero and to failure
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour {
	public GameObject win;
	public GameObject winKo;

	// Use this for initialization
	void Start () {
		if (Gaminfo.lang == 0) {
			win.SetActive (false);
			winKo.SetActive (true);
			GameObject gc = winKo.transform.Find ("Msg").gameObject;
			Text txt = gc.GetComponent<Text> ();
			if (Gaminfo.asdfgh > 0) {
				txt.text = "구매 성공";
			} else {
				txt.text = "구매 실패";
			}

		} else {
			winKo.SetActive (false);
			win.SetActive (true);
			GameObject gc = win.transform.Find ("Msg").gameObject;
			Text txt = gc.GetComponent<Text> ();
			if (Gaminfo.asdfgh > 0) {
				txt.text = "Payment success";
			} else {
				txt.text = "Payment fail";
			}
		}
	}
}
