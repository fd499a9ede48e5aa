/*
 * Rolls a physics ball cell by cell along a grid path. InitPos sets the current cell and cell unit
 * from an x_y_unit string. TrailMove parses a cell list and pushes the ball toward its first
 * entry. While ballState is 1, Update detects arrival, snaps and stops the ball, then pushes it
 * toward the next cell until the list runs out. Start must run before TrailMove.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TrailBall : MonoBehaviour {
	private int mX;
	private int mY;
	private int mTargetX;
	private int mTargetY;
	private int ballState;
	private float mUnit;

	private float moveForce = 230.0f;
	private Rigidbody rb;

	private List<Vector2> mMoveList;
	private int mMoveCount;
	private int mMoveIndex;

	// Use this for initialization
	void Start () {
		rb = gameObject.GetComponent<Rigidbody>();
		mMoveList = new List<Vector2>();
	}

	// Update is called once per frame
	void Update () {
		if (ballState == 1) {
			// Cell centres sit at x = −3.6+(2+3·cellX)·mUnit and z = 3.9−(2+3·cellY)·mUnit; with
			// mUnit 0.4, cell (1,2) is at (−1.6, 0.7).
			float dis = Vector2.Distance (new Vector2(-3.6f + (2+3*mTargetX)*mUnit, 3.9f - (2+3*mTargetY)*mUnit), new Vector2(gameObject.transform.position.x, gameObject.transform.position.z));
			if (dis < 0.15f) {
				mMoveIndex++;
				// Zeroing velocity before the next push keeps the new force from adding to
				// leftover motion in the old direction.
				rb.velocity = Vector3.zero;
				rb.angularVelocity = Vector3.zero;
				ballState = 0;
				mX = mTargetX;
				mY = mTargetY;
				gameObject.transform.position = new Vector3 (-3.6f + (2+3*mX)*mUnit, gameObject.transform.position.y, 3.9f - (2+3*mY)*mUnit);
				if (mMoveIndex < mMoveCount) {
					Vector2 xy = mMoveList [mMoveIndex];
					mTargetX = System.Convert.ToInt32 (xy.x);
					mTargetY = System.Convert.ToInt32 (xy.y);
					ballState = 1;
					// Grid y grows toward −z, so a larger y gets a back push; a target that
					// differs in both coordinates gets no push.
					if (mTargetX == mX && mTargetY > mY) {
						rb.AddForce (Vector3.back * moveForce);
					}
					if (mTargetX == mX && mTargetY < mY) {
						rb.AddForce (Vector3.forward * moveForce);
					}
					if (mTargetY == mY && mTargetX > mX) {
						rb.AddForce (Vector3.right * moveForce);
					}
					if (mTargetY == mY && mTargetX < mX) {
						rb.AddForce (Vector3.left * moveForce);
					}
				}
			}
		}
	}
	public int getBallState(){
		return ballState;
	}

	public void InitPos(string pos){
		char[] delimiter = { '_' };
		string[] words = pos.Split(delimiter);
		mX = System.Convert.ToInt32 (words [0]);
		mY = System.Convert.ToInt32 (words [1]);	
		mUnit = (float)System.Convert.ToDouble (words [2]);
		mMoveCount = 0;
		Debug.Log ("InitPos: mX=" + mX + " mY=" + mY + " mUnit=" + mUnit + " -" + gameObject.transform.name);
	}
	public void TrailMove(string pos){
		Debug.Log ("TrailMove: " + pos);
		char[] delimiter = { '_' };
		string[] words = pos.Split(delimiter);
		// Words are read as x_y pairs, and an odd trailing word is ignored. The list is stored in
		// reverse, so 1_2_3_2 visits (3,2) and then (1,2).
		mMoveCount = words.Length/2;
		mMoveList.Clear ();
		for (int i = mMoveCount-1; i >= 0; i--) {
			Vector2 xy = new Vector2 ();
			xy.x = System.Convert.ToInt32 (words [i*2]);
			xy.y = System.Convert.ToInt32 (words [i*2 + 1]);

			mMoveList.Add (xy);
		}

		mMoveIndex = 0;
		// Needs at least one pair, or this index throws.
		Vector2 xy1 = mMoveList [mMoveIndex];
		mTargetX = System.Convert.ToInt32 (xy1.x);
		mTargetY = System.Convert.ToInt32 (xy1.y);
		Debug.Log ("TrailMove: mTargetX=" + mTargetX + " mTargetY=" + mTargetY + " mX=" + mX + " mY=" + mY + "-" + gameObject.transform.name);
		ballState = 1;
		if (mTargetX == mX && mTargetY > mY) {
			rb.AddForce (Vector3.back * moveForce);
		}
		if (mTargetX == mX && mTargetY < mY) {
			rb.AddForce (Vector3.forward * moveForce);
		}
		if (mTargetY == mY && mTargetX > mX) {
			rb.AddForce (Vector3.right * moveForce);
		}
		if (mTargetY == mY && mTargetX < mX) {
			rb.AddForce (Vector3.left * moveForce);
		}
	}
}
