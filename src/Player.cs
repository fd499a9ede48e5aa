/*
 * Moves and turns the player on the X–Y plane each frame from the Horizontal and Vertical input
 * axes, and switches the model's first Animator between run and idle. Horizontal input wins, so a
 * frame moves along one axis at most.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
	public GameObject playerModel;

	private Animator[] playerAnim;
	private float rotationSpeed = 360;
	private float moveSpeed = 2.0f;

	void Start () {
		// Needs at least one Animator on playerModel, since Update indexes element 0.
		playerAnim = playerModel.GetComponents<Animator>();
	}

	// Update is called once per frame
	void Update () {
		float h = Input.GetAxis ("Horizontal");
		float v = Input.GetAxis ("Vertical");

		if (h != 0) {
			//rotate to look direction
			Quaternion rotation = Quaternion.Euler (0, 0, 0);
			if (h > 0) {
				rotation = Quaternion.Euler (0, 0, 270);
			} else {
				rotation = Quaternion.Euler (0, 0, 90);
			}
			// Slerp clamps its t to 1, so with rotationSpeed 360 the turn completes in one frame
			// whenever deltaTime is at least 1/360 s.
			transform.rotation = Quaternion.Slerp (transform.rotation, rotation, rotationSpeed * Time.deltaTime);

			//move forward
			transform.position = new Vector3(transform.position.x + h * Time.deltaTime * moveSpeed, transform.position.y, transform.position.z);
			// A zero transition time switches to the run state at once.
			playerAnim[0].CrossFade("A_run",0);
		}
		else if (v != 0) {
			//rotate to look direction
			Quaternion rotation = Quaternion.Euler (0, 0, 0);
			if (v > 0) {
				rotation = Quaternion.Euler (0, 0, 0);
			} else {
				rotation = Quaternion.Euler (0, 0, 180);
			}
			transform.rotation = Quaternion.Slerp (transform.rotation, rotation, rotationSpeed * Time.deltaTime);

			//move forward
			transform.position = new Vector3(transform.position.x, transform.position.y + v * Time.deltaTime * moveSpeed, transform.position.z);
			playerAnim[0].CrossFade("A_run",0);
		} else {
			playerAnim[0].CrossFade("A_idle",0);
		}
	}
}
