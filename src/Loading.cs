/*
 * Spins this UI element 10 degrees about Z each frame, so its speed follows the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;
using GUIAnimator;

public class Loading : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	void Update() {
		RectTransform Rt = GetComponent<RectTransform>();
        Rt.Rotate(new Vector3(0, 0, 10f));  
	}
}
