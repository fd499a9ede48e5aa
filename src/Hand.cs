using UnityEngine;

/// <summary>
/// The tutorial hand. GameUI sends SetHand with the step; the hand turns to that step's move in
/// Gaminfo.tutorialDir (1 right 0, 2 up 90, 3 left 180, 4 down 270 degrees about z). A 0 step
/// (use a bomb, turn the wall, the end) leaves it as it is.
/// </summary>
public class Hand : MonoBehaviour {

	public void SetHand(string step) {
		int dir = Gaminfo.tutorialDir[Gaminfo.gamemode][System.Convert.ToInt32(step)];
		if (dir > 0) {
			transform.rotation = Quaternion.Euler(0, 0, (dir - 1) * 90);
		}
	}
}
