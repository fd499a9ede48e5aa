/*
 * Drives one grid ball of the puzzle. A swipe or a MoveBall call picks one of four directions, and
 * calculateTarget then walks the wall grid cell by cell through isValidMove to find where the ball
 * stops. A single physics push rolls the ball until Update sees it near that cell's centre and
 * snaps it there. Wall contact switches the ball into a bounce state that ends with the same snap,
 * while trigger contacts collect goals and bombs. initBall supplies the grid arrays, and Gaminfo
 * supplies the mode, the tutorial tables and the shared goal and bomb counters, with extra rules
 * for a second ball, rotating wall edges, corridor stops and trailing balls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Ball3d : MonoBehaviour {

	public GameObject UIRoot;
	public GameObject ExplodEff;

	/// <summary>
	/// Size of the single AddForce push a move gets. Update only ends the move once the ball is
	/// within range of the target, so the ball has to roll that far on this one push.
	/// </summary>
	public float moveForce = 1f;	
	private Rigidbody rb;

	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;

	/// <summary>
	/// 0 is idle and able to take a move, 1 is rolling toward mTargetX/mTargetY, and 2 is rolling
	/// after a wall hit. Both moving states end in Update with a snap back to 0.
	/// </summary>
	private int ballState;
	/// <summary>
	/// 1 is right, 2 up, 3 left and 4 down, as in calculateTarget; 0 while idle.
	/// </summary>
	private int ballDir;
	private bool ballTouched;

	/// <summary>
	/// The grid cell the ball rests on, column mX and row mY. Row numbers grow toward world -z, so
	/// up means row - 1.
	/// </summary>
	private int mX;
	private int mY;
	private int mMapSizeX;
	private int mMapSizeY;
	/// <summary>
	/// The cell where the current move ends, found by calculateTarget. Update compares the ball's
	/// world position with this cell's centre.
	/// </summary>
	private int mTargetX;
	private int mTargetY;
	/// <summary>
	/// Per-cell MapDesign bit flags, indexed [row][column]. A wall between two cells may be set on
	/// either cell, so moves test both sides. The array comes from initBall and is edited here when
	/// walls are blasted or rotated.
	/// </summary>
	private int[][] mWall;
	private int[][] mGoal;
	/// <summary>
	/// Mode 5 only: the [x, y] cells of the trail, rewritten from mMoveList when a move ends.
	/// </summary>
	private int[][] mTrailPos;
	/// <summary>
	/// Mode 5 only: the move's path with the newest cell first, followed by the trail cells as they
	/// were when the move started.
	/// </summary>
	private List<Vector2> mMoveList;

	
	/// <summary>
	/// 0 for the ball the code finds as Ball, 1 for Ball2. It decides which goal tag and which
	/// tutorial steps belong to this ball in mode 2.
	/// </summary>
	private int mBallNo = 0;		
	/// <summary>
	/// World scale of the grid. One cell spans 3 * mUnit, and cell x has its centre at -3.6 + (2 +
	/// 3x) * mUnit, so with mUnit 0.3 cell 1 sits at -2.1.
	/// </summary>
	private float mUnit;
	private GameObject fireEff;
	private bool isFireOn;
	/// <summary>
	/// Walls still to blast under the fire effect. FireEffOn sets it and OnTriggerEnter counts it
	/// down.
	/// </summary>
	private int fireCount;
	/// <summary>
	/// Which Gaminfo bomb counter to decrease when the fire runs out. FireEffOn sets it equal to
	/// the starting fireCount.
	/// </summary>
	private int bombType;
	private bool isBallStop = false;
	/// <summary>
	/// True only while isValidMove checks the starting cell, so the mode 3 stop rule skips the cell
	/// the ball leaves.
	/// </summary>
	private bool isStart = false;
	/// <summary>
	/// A copy of fireCount that isValidMove spends while planning, so a planned path can pass up to
	/// fireCount walls without touching the real count.
	/// </summary>
	private int tmpFireCount = 0;
	/// <summary>
	/// Set for level 0, stage 0. Each move must then match mTutorialDir, the entry of
	/// Gaminfo.tutorialDir for this mode at mTutorialStep.
	/// </summary>
	private bool isTutorial;

	private int mTutorialStep;
	private int mTutorialDir;

	void Start () {

		rb = gameObject.GetComponent<Rigidbody>();

		ballState = 0;
		ballTouched = false;
		ballDir = 0;

		// The bomb counters are cleared each time a ball starts.
		Gaminfo.bombCount = 0;
		Gaminfo.bomb2Count = 0;
		Gaminfo.bomb3Count = 0;

		// The child smoke1_alpha shows the fire effect and stays hidden until FireEffOn.
		fireEff = gameObject.transform.Find("smoke1_alpha").gameObject;
		fireEff.SetActive(false);
		ExplodEff.SetActive(false);
		isFireOn = false;
		fireCount = 0;
		bombType = 0;
		isBallStop = false;
		tmpFireCount = 0;

		if(Gaminfo.gamemode == 5) {
			mMoveList  = new List<Vector2>();
		}

		if(Gaminfo.levelselect == 0 && Gaminfo.stageselect == 0) {
			isTutorial = true;
			mTutorialStep = 0;
			mTutorialDir = Gaminfo.tutorialDir[Gaminfo.gamemode][mTutorialStep];
			UIRoot.SendMessage("SetTutorial", "0"); // tuto=0
		}else{
			isTutorial = false;
		}
	}

	void Update () {

		// Only single-finger touches count. A swipe is the press position at Began paired with the
		// release position at Ended.
		if(Input.touchCount == 1){

			Touch touch = Input.GetTouch(0);			
			// A press starts a swipe only when the ball is idle, goals remain and the direction
			// buttons are off.
			if(ballState == 0 && Gaminfo.goalCount > 0 && !Gaminfo.isDirButtonOn && touch.phase == TouchPhase.Began) { 
				// In mode 2 the other ball must be idle, so only one ball rolls at a time.
				if(Gaminfo.gamemode == 2) {
					GameObject bObj;
					if(mBallNo == 0) {
						bObj = GameObject.Find("Ball2").gameObject;
						Ball3d b = bObj.GetComponent<Ball3d>();
						int s = b.getBallState();
						if(s != 0) {
							return ;
						}
					}else if(mBallNo == 1) {
						bObj = GameObject.Find("Ball").gameObject;
						Ball3d b = bObj.GetComponent<Ball3d>();
						int s = b.getBallState();
						if(s != 0) {
							return ;
						}
					}	

					// The raycast decides which ball was pressed: ball 0 responds to hits on Ball
					// and ball 1 to hits on Ball2.
					Ray ray = Camera.main.ScreenPointToRay(touch.position); 
					RaycastHit rayhit; 
					if(Physics.Raycast(ray, out rayhit)){ 
						if((mBallNo == 0 && rayhit.transform.name == "Ball") || (mBallNo == 1 && rayhit.transform.name == "Ball2")) { // it's a ball..
							firstPressPos = new Vector2(touch.position.x, touch.position.y);
							ballTouched = true;
						}
					}

				}else if(Gaminfo.gamemode == 4) {
					// Mode 4 also needs the press to land on this ball, but does not wait for the
					// other ball.
					Ray ray = Camera.main.ScreenPointToRay(touch.position); 
					RaycastHit rayhit; 
					if(Physics.Raycast(ray, out rayhit)){ 
						if((mBallNo == 0 && rayhit.transform.name == "Ball") || (mBallNo == 1 && rayhit.transform.name == "Ball2")) { // it's a ball..
							firstPressPos = new Vector2(touch.position.x, touch.position.y);
							ballTouched = true;
						}
					}
				}	else {
					// Other modes accept a press anywhere on screen.
					firstPressPos = new Vector2(touch.position.x, touch.position.y);
					ballTouched = true;
				}

			}

			if(ballTouched && touch.phase == TouchPhase.Ended) {
				secondPressPos = new Vector2(touch.position.x, touch.position.y);

				// A press that moves less than 20 pixels is a tap and is dropped without a move.
				if(Vector2.Distance(firstPressPos, secondPressPos) < 20f) {
					ballTouched = false;
					return ;
				}
					
				currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
				// After normalising, a swipe counts as up or down only when |x| < 0.5, which is
				// within 30 degrees of vertical, and left or right works the same way. A swipe of
				// (0.6, 0.8) fits no direction and does nothing.
				currentSwipe.Normalize();

				if(currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
					Debug.Log("up swipe");
					ballDir = 2;
					// The force and the state change happen only if calculateTarget finds at least
					// one cell to move. Up pushes toward world +z because rows count downward.
					if(calculateTarget()) {
						rb.AddForce(Vector3.forward * moveForce); 
						ballState = 1;				
						SoundManager.instance.PlaySound (1);
						if(Gaminfo.gamemode == 5) {
							MoveTrailBall();
						}
					}
				}

				if(currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
					Debug.Log("down swipe");
					ballDir = 4;
					if(calculateTarget()) {
						rb.AddForce(Vector3.back * moveForce); 
						ballState = 1;				
						SoundManager.instance.PlaySound (1);
						if(Gaminfo.gamemode == 5) {
							MoveTrailBall();
						}
					}
				}

				if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					Debug.Log("left swipe");
					ballDir = 3;
					if(calculateTarget()) {
						rb.AddForce(Vector3.left * moveForce); 
						ballState = 1;	
						SoundManager.instance.PlaySound (1);
						if(Gaminfo.gamemode == 5) {
							MoveTrailBall();
						}
					}
				}

				if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					Debug.Log("right swipe");
					ballDir = 1;
					if(calculateTarget()) {
						rb.AddForce(Vector3.right * moveForce); 
						ballState = 1;	
						SoundManager.instance.PlaySound (1);
						if(Gaminfo.gamemode == 5) {
							MoveTrailBall();
						}
					}
				}
				
				// Cleared in every case so the next Began starts a fresh swipe.
				ballTouched = false;
						
			}
		}

		// Rolling ends when the ball's x/z position is within 0.16 of the target cell's centre.
		if(ballState == 1) {

			float tDist = Vector2.Distance(new Vector2(-3.6f + (2 + 3 * mTargetX) * mUnit, 3.9f - (2 + 3 * mTargetY) * mUnit), new Vector2(gameObject.transform.position.x, gameObject.transform.position.z));
		
			if(tDist < 0.16f) {
				
				if(Gaminfo.soundno == 1) {
					SoundManager.instance.StopSound ();
				}

				// Velocity and spin are zeroed and the position snapped to the cell centre so the
				// next move starts exactly on the grid.
				rb.velocity = Vector3.zero;
				rb.angularVelocity = Vector3.zero;
				ballState = 0;
				ballDir = 0;
				mX = mTargetX;
				mY = mTargetY;
				isBallStop = false;
				gameObject.transform.position = new Vector3(
						-3.6f + (2 + 3 * mX) * mUnit, gameObject.transform.position.y, 
						3.9f - (2 + 3 * mY) * mUnit );

				// The first mTrailPos.Length entries of mMoveList become the new trail, so the
				// trail shifts forward by as many cells as the ball moved.
				if(Gaminfo.gamemode == 5) {
					for(int i = 0; i < mTrailPos.Length; i++) {
						Vector2 tt = mMoveList[i];
						mTrailPos[i][0] = (int)tt.x;
						mTrailPos[i][1] = (int)tt.y;
					}
				}

				// The tutorial advances at most to its last step. In mode 2, finishing a step with
				// Ball2 also advances Ball's own step counter through TutorialSetup.
				if(isTutorial && mTutorialStep < Gaminfo.tutorialDir[Gaminfo.gamemode].Length - 1) {
					mTutorialStep++;
					mTutorialDir = Gaminfo.tutorialDir[Gaminfo.gamemode][mTutorialStep];
					UIRoot.SendMessage("SetTutorial", ""+mTutorialStep);

					if(Gaminfo.gamemode == 2 && mBallNo == 1) {
						GameObject b = GameObject.Find("Ball").gameObject;
						b.SendMessage("TutorialSetup");
					}
				}
			}
		}

		// Bounce state after a wall hit uses the same arrival handling, but with a tighter 0.05
		// tolerance and the sound always stopped.
		if(ballState == 2) {

			float tDist = Vector2.Distance(new Vector2(-3.6f + (2 + 3 * mTargetX) * mUnit, 3.9f - (2 + 3 * mTargetY) * mUnit), new Vector2(gameObject.transform.position.x, gameObject.transform.position.z));

			if(tDist < 0.05f) {

				SoundManager.instance.StopSound ();
				rb.velocity = Vector3.zero;
				rb.angularVelocity = Vector3.zero;

				ballState = 0;
				ballDir = 0;
				mX = mTargetX;
				mY = mTargetY;
				isBallStop = false;
				
				gameObject.transform.position = new Vector3(
						-3.6f + (2 + 3 * mX) * mUnit, gameObject.transform.position.y, 
						3.9f - (2 + 3 * mY) * mUnit );

				if(Gaminfo.gamemode == 5) {
					for(int i = 0; i < mTrailPos.Length; i++) {
						Vector2 tt = mMoveList[i];
						mTrailPos[i][0] = (int)tt.x;
						mTrailPos[i][1] = (int)tt.y;
					}
				}

				if(isTutorial && mTutorialStep < Gaminfo.tutorialDir[Gaminfo.gamemode].Length - 1) {
					mTutorialStep++;
					mTutorialDir = Gaminfo.tutorialDir[Gaminfo.gamemode][mTutorialStep];
					UIRoot.SendMessage("SetTutorial", ""+mTutorialStep);

					if(Gaminfo.gamemode == 2 && mBallNo == 1) {
						GameObject b = GameObject.Find("Ball").gameObject;
						b.SendMessage("TutorialSetup");
					}
				}
			}
		}
		
	}

	/// <summary>
	/// Sends each trail ball 1 .. Length-1 its path as x_y pairs joined by underscores. Each path
	/// has as many cells as the move has steps, starting at that ball's own index in mMoveList.
	/// With mMoveList (3,0),(2,0),(1,0),(0,0),(0,1) and three trail entries, the move has two
	/// steps, so trail1 gets 2_0_1_0 and trail2 gets 1_0_0_0.
	/// </summary>
	private void MoveTrailBall() {

		Debug.Log("mTrailPos: " + mTrailPos.Length);
		for(int i = 1; i < mTrailPos.Length; i++) {
			GameObject trailObj = GameObject.Find("trail"+i).gameObject;
			// 123_423_1232
			string tStr = string.Empty;
			// Count minus Length is the number of cells calculateTarget inserted for this move.
			for(int j = 0; j < mMoveList.Count-mTrailPos.Length; j++) {
				if(j > 0) {
					tStr += "_";
				}
				Vector2 tt = mMoveList[j + i];
				tStr += string.Format("{0}_{1}", (int)tt.x, (int)tt.y);
			}
			trailObj.SendMessage("TrailMove", tStr);
		}
	}

	/// <summary>
	/// Advances this ball's tutorial step when another ball sends the message. Unlike Update, it
	/// does not compare the step with the table's length.
	/// </summary>
	public void TutorialSetup() {
		mTutorialStep++;
		mTutorialDir = Gaminfo.tutorialDir[Gaminfo.gamemode][mTutorialStep];
	}

	/// <summary>
	/// Hard contacts switch the ball to state 2, whose snap in Update ends the move. Walls that the
	/// fire effect made into triggers raise OnTriggerEnter instead.
	/// </summary>
	void OnCollisionEnter(Collision col) {

		if(col.gameObject.tag == "Wall" || col.gameObject.tag == "Border") {

			Debug.Log("wall collision.. bounce..");
			ballState = 2;
			SoundManager.instance.StopSound ();
			SoundManager.instance.PlaySound (2);
		}

		if(col.gameObject.tag == "MovingWall") {

			Debug.Log("moving wall collision: mTargetX=" + mTargetX + " mTargetY=" + mTargetY);
			ballState = 2;
			SoundManager.instance.StopSound ();
			SoundManager.instance.PlaySound (2);
		}
	}
		
	/// <summary>
	/// Handles goal and bomb pickups and, while the fire is on, wall blasts.
	/// </summary>
	void OnTriggerEnter(Collider col) {

		if(Gaminfo.gamemode == 2) { // two
			// In mode 2, ball 0 collects only Goal and ball 1 only Goal2, while the shared
			// goalCount counts both.
			if(mBallNo == 0 && col.gameObject.tag == "Goal") {
				SoundManager.instance.PlaySound (3);				
				// The goal is lifted 1.5 before DisappearMe. When goalCount reaches 0, the game
				// ends after DisappearBall's one-second wait.
				col.gameObject.transform.position = new Vector3(col.gameObject.transform.position.x, col.gameObject.transform.position.y + 1.5f, col.gameObject.transform.position.z);
				col.gameObject.SendMessage("DisappearMe");
				Gaminfo.goalCount--;

				if(Gaminfo.goalCount == 0) {
					StartCoroutine(DisappearBall());
				}
			}
			if(mBallNo == 1 && col.gameObject.tag == "Goal2") {
				SoundManager.instance.PlaySound (3);
				col.gameObject.transform.position = new Vector3(col.gameObject.transform.position.x, col.gameObject.transform.position.y + 1.5f, col.gameObject.transform.position.z);
				col.gameObject.SendMessage("DisappearMe");
				Gaminfo.goalCount--;

				if(Gaminfo.goalCount == 0) {
					StartCoroutine(DisappearBall());
				}
			}
			Debug.Log("Gaminfo.goalCount=" + Gaminfo.goalCount);
		}	else {
			if(col.gameObject.tag == "Goal") {
				SoundManager.instance.PlaySound (3);	
				col.gameObject.transform.position = new Vector3(col.gameObject.transform.position.x, col.gameObject.transform.position.y + 1.5f, col.gameObject.transform.position.z);
				col.gameObject.SendMessage("DisappearMe");
				Gaminfo.goalCount--;

				if(Gaminfo.goalCount == 0) {
					StartCoroutine(DisappearBall());
				}
			}
		}

		// Each bomb kind raises its own Gaminfo counter and then floats away through
		// DisappearBomb.
		if(col.gameObject.tag == "Bomb") {
			SoundManager.instance.PlaySound (3);
			col.gameObject.transform.position = new Vector3(col.gameObject.transform.position.x, col.gameObject.transform.position.y + 1.5f, col.gameObject.transform.position.z);
			Gaminfo.bombCount++;
			UIRoot.SendMessage("UpdateBombCount");
			StartCoroutine(DisappearBomb(col.gameObject));
		}

		if(col.gameObject.tag == "Bomb2") {
			SoundManager.instance.PlaySound (3);
			col.gameObject.transform.position = new Vector3(col.gameObject.transform.position.x, col.gameObject.transform.position.y + 1.5f, col.gameObject.transform.position.z);
			Gaminfo.bomb2Count++;
			UIRoot.SendMessage("UpdateBombCount");
			StartCoroutine(DisappearBomb(col.gameObject));
		}

		if(col.gameObject.tag == "Bomb3") {
			SoundManager.instance.PlaySound (3);
			col.gameObject.transform.position = new Vector3(col.gameObject.transform.position.x, col.gameObject.transform.position.y + 1.5f, col.gameObject.transform.position.z);
			Gaminfo.bomb3Count++;
			UIRoot.SendMessage("UpdateBombCount");
			StartCoroutine(DisappearBomb(col.gameObject));
		}
		
		// With the fire on, walls are triggers and the ball passes through them. Each wall touched
		// is hidden and its flag removed from mWall.
		if(isFireOn && col.gameObject.tag == "Wall") {
			SoundManager.instance.PlaySound (8);

			ExplodEff.SetActive(true);
			ExplodEff.transform.position = new Vector3(col.gameObject.transform.position.x, 1.0f, col.gameObject.transform.position.z);

			GameObject eff = ExplodEff.transform.Find("Particle System").gameObject;
			ParticleSystem expPartic = eff.GetComponent<ParticleSystem>();
			expPartic.Play();

			col.gameObject.SetActive(false);
			
			char[] delimi = {'_'};
			// The wall's name is split on underscores. The first part names the side, and the
			// second and third parts are parsed to pick the cell mWall[third][second].
			string[] tt = col.gameObject.transform.name.Split(delimi);
			int tY = System.Convert.ToInt32(tt[1]);
			int tX = System.Convert.ToInt32(tt[2]);
			if(tt[0].Equals("left")) {
				mWall[tX][tY] -= MapDesign.LEFT;
			}
			if(tt[0].Equals("right")) {
				mWall[tX][tY] -= MapDesign.RIGHT;
			}
			if(tt[0].Equals("top")) {
				mWall[tX][tY] -= MapDesign.TOP;
			}
			if(tt[0].Equals("bottom")) {
				mWall[tX][tY] -= MapDesign.BOTTOM;
			}
			
			// When the last allowed wall is blasted, the bomb kind given by bombType is used up,
			// the walls become solid again and the effect hides.
			fireCount--;
			if(fireCount == 0) {								
				if(bombType == 1) {
					Gaminfo.bombCount--;
				}else if(bombType == 2){
					Gaminfo.bomb2Count--;
				}else if(bombType == 3){
					Gaminfo.bomb3Count--;
				}
				UIRoot.SendMessage("UpdateBombCount");
				WallSetTrigger(false);	
				fireEff.SetActive(false);					
			}			
			
		}		
	}
	
	/// <summary>
	/// Raises the object by 0.11 and moves it 0.02 along z on each of ten frames, then hides it.
	/// </summary>
	IEnumerator DisappearBomb(GameObject obj) {
		int i=0;
		while(i < 10) {
			yield return null;
			obj.transform.position = new Vector3(obj.transform.position.x, 
				obj.transform.position.y + 0.11f, obj.transform.position.z + 0.02f);
			i++;
		}
		obj.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Waits one second after the last goal, then sends Gameover and closes any tutorial.
	/// </summary>
	IEnumerator DisappearBall() {
		yield return new WaitForSeconds(1.0f);
		UIRoot.SendMessage("Gameover");
		if(isTutorial) UIRoot.SendMessage("HideTutorial");
		isTutorial = false;
		yield return null;
	}

	/// <summary>
	/// Finds where a move in ballDir ends by stepping mTargetX/mTargetY one cell at a time while
	/// isValidMove allows it. Returns false, starting no move, when a tutorial direction doesn't
	/// match, a mode 5 trail ball is still moving, or the path has zero cells.
	/// </summary>
	private bool calculateTarget() {

		int tx = 0, ty = 0;
		
		if(isTutorial && mTutorialDir != ballDir) {
	
			return false;
		}

		// In a mode 2 tutorial, steps 0 and 1 belong to ball 1 and the later steps to ball 0.
		if(isTutorial && Gaminfo.gamemode == 2) {

			if(mBallNo == 0 && mTutorialStep < 2) {
				return false;
			}
			if(mBallNo == 1 && mTutorialStep > 1) {
				return false;
			}			
		}

		// Set before the first isValidMove check and cleared after the first step.
		isStart = true;
		
		switch(ballDir) {
			case 3: // left
				tx = -1;
				ty = 0;
			break;
			
			case 1: // right
				tx = 1;
				ty = 0;
			break;
			
			case 2: // up
				tx = 0;
				ty = -1;
			break;
			
			case 4: // down
				tx = 0;
				ty = 1;
			break;
		}
				
		mTargetX = mX;
		mTargetY = mY;
		// Mode 5 waits until every trail ball is idle, then seeds mMoveList with the current
		// trail. Each step below is added at the front.
		if(Gaminfo.gamemode == 5) {
			Debug.Log("mTrailPos: " + mTrailPos.Length);
			for(int i = 1; i < mTrailPos.Length; i++) {
				GameObject trailObj = GameObject.Find("trail"+i).gameObject;
				TrailBall tBall = trailObj.GetComponent<TrailBall>();
				if(tBall.getBallState() != 0) {
					return false;
				}
			}
			mMoveList.Clear();
			for(int i = 0; i < mTrailPos.Length; i++) {
				mMoveList.Add(new Vector2(mTrailPos[i][0], mTrailPos[i][1]));
			}
		}
	
		// Planning spends tmpFireCount, not fireCount. The real count falls only as walls are
		// actually hit.
		if(isFireOn) {
			tmpFireCount = fireCount;
		}else{
			tmpFireCount = 0;
		}
		// Example: from (2,1) moving right with a wall on the right of (4,1), the checks at
		// columns 2 and 3 pass and the check at 4 fails, so the target is (4,1).
		while(isValidMove()) {
			mTargetX += tx;
			mTargetY += ty;
			if(Gaminfo.gamemode == 5) {
				mMoveList.Insert(0,  new Vector2(mTargetX, mTargetY));
			}
			isStart = false;
		}
		
		// No step taken means the ball is already blocked; nothing moves and the tutorial hint
		// stays shown.
		if(mTargetX == mX && mTargetY == mY) {
			Debug.Log("dont move!!");
			return false;
		}
		Debug.Log("calculateTarget: targetX=" + mTargetX + " targetY=" + mTargetY);
		if(isTutorial) UIRoot.SendMessage("HideTutorial");
		return true;
	}

	/// <summary>
	/// Decides whether the ball can step from the current target cell one more cell in ballDir.
	/// Checks run in order: map edge, the other ball in mode 2, rotating edges in mode 4, wall
	/// flags (passable while tmpFireCount lasts), trail cells in mode 5, and the mode 3 corridor
	/// rule. The first failing check stops the move.
	/// </summary>
	private bool isValidMove() {

		int anotherBallX = -1, anotherBallY = -1;		

		// Only mode 2 fills these with the other ball's resting cell; other modes leave them at
		// -1.
		if(Gaminfo.gamemode == 2 && mBallNo == 0) {
			GameObject p = GameObject.Find("Ball2");
			Ball3d pBall = p.GetComponent<Ball3d>();
			Vector2 pos = pBall.GetCurrentPos();
			anotherBallX = (int)pos.x;
			anotherBallY = (int)pos.y;
		}
		if(Gaminfo.gamemode == 2 && mBallNo == 1) {
			GameObject p = GameObject.Find("Ball");
			Ball3d pBall = p.GetComponent<Ball3d>();
			Vector2 pos = pBall.GetCurrentPos();
			anotherBallX = (int)pos.x;
			anotherBallY = (int)pos.y;
		}
		
		Debug.Log ("anotherBallX=" + anotherBallX + " anotherBallY=" + anotherBallY);

		switch(ballDir) {
			case 3: // left
			// Column 0 is the left edge, so no step is possible from it.
			if(mTargetX <= 0) { //range out
				return false;
			}
			if(Gaminfo.gamemode == 2) {
				if(anotherBallX+1 == mTargetX && anotherBallY == mTargetY) {
					isBallStop = true;
					return false;
				}
			}
			if(Gaminfo.gamemode == 4) {
				// Rotating edges block a left step through ULEFT or DLEFT on this cell. Moving
				// right checks the same flags on the next cell.
				if((mWall[mTargetY][mTargetX] & MapDesign.ULEFT) > 0 || (mWall[mTargetY][mTargetX] & MapDesign.DLEFT) > 0) { 
							//wall edge exists..
					return false;
				}
			}
			// A wall counts when it is on this cell's LEFT side or the neighbour's RIGHT side. If
			// tmpFireCount still has charges, the step is allowed and one charge is spent.
			if((mWall[mTargetY][mTargetX] & MapDesign.LEFT) > 0 || (mWall[mTargetY][mTargetX-1] & MapDesign.RIGHT) > 0) {
					//wall exists..
				if(isFireOn && tmpFireCount > 0) {
					tmpFireCount--;
					return true;
				}
				return false;
			}
			if(Gaminfo.gamemode == 5) {
				// Trail cells block the step, except the last entry.
				for(int i=0; i < mTrailPos.Length-1; i++) {
					if(mTargetX-1 == mTrailPos[i][0] && mTargetY == mTrailPos[i][1]) {
						return false;
					}
				}
			}
			// In mode 3, after the starting cell, the ball keeps going left only while this cell
			// has both a top and a bottom wall. It stops on the first cell missing either one.
			if(Gaminfo.gamemode == 3 && !isStart) {
				int topWall = mWall[mTargetY][mTargetX] & MapDesign.TOP;
				int bottomWall = mWall[mTargetY][mTargetX] & MapDesign.BOTTOM;
				if(topWall == 0 || bottomWall == 0) {
					isBallStop = true;
					return false;
				}
			}
			
			break;
			
			case 1: // right
			// The right edge is column mMapSizeX - 1.
			if(mTargetX >= mMapSizeX-1) { // range out
				return false;
			}
			if(Gaminfo.gamemode == 2) {
				if(anotherBallX-1 == mTargetX && anotherBallY == mTargetY) {
					isBallStop = true;
					return false;
				}
			}
			if(Gaminfo.gamemode == 4) {
				if((mWall[mTargetY][mTargetX+1] & MapDesign.ULEFT) > 0 || (mWall[mTargetY][mTargetX+1] & MapDesign.DLEFT) > 0) { 
							//wall edge exists..
					return false;
				}
			}
			if((mWall[mTargetY][mTargetX] & MapDesign.RIGHT) > 0 || (mWall[mTargetY][mTargetX+1] & MapDesign.LEFT) > 0) {
					//wall exists..
				if(isFireOn && tmpFireCount > 0) {
					tmpFireCount--;
					return true;
				}
				return false;
			}
			if(Gaminfo.gamemode == 5) {
				for(int i=0; i < mTrailPos.Length-1; i++) {
					if(mTargetX+1 == mTrailPos[i][0] && mTargetY == mTrailPos[i][1]) {
						return false;
					}
				}
			}
			if(Gaminfo.gamemode == 3 && !isStart) {
				int topWall = mWall[mTargetY][mTargetX] & MapDesign.TOP;
				int bottomWall = mWall[mTargetY][mTargetX] & MapDesign.BOTTOM;
				if(topWall == 0 || bottomWall == 0) {
					isBallStop = true;
					return false;
				}
			}
			
			break;
			
			case 2: // up
			// Up and down mirror left and right using rows. The edge is row 0 going up and row
			// mMapSizeY - 1 going down, and mode 3 needs both left and right walls.
			if(mTargetY <= 0) { // range out
				return false;
			}
			if(Gaminfo.gamemode == 2) {
				if(anotherBallX == mTargetX && anotherBallY+1 == mTargetY) {
					isBallStop = true;
					return false;
				}
			}
			if(Gaminfo.gamemode == 4) {
				// Vertical moves use the rotating edges LTOP and RTOP: on this cell going up, and
				// on the next row going down.
				if((mWall[mTargetY][mTargetX] & MapDesign.LTOP) > 0 || (mWall[mTargetY][mTargetX] & MapDesign.RTOP) > 0) { 
							//wall edge exists..
					return false;
				}
			}
			if((mWall[mTargetY][mTargetX] & MapDesign.TOP) > 0 || (mWall[mTargetY-1][mTargetX] & MapDesign.BOTTOM) > 0) {
					//wall exists..
				if(isFireOn && tmpFireCount > 0) {
					tmpFireCount--;
					return true;
				}
				return false;
			}
			if(Gaminfo.gamemode == 5) {
				for(int i=0; i < mTrailPos.Length-1; i++) {
					if(mTargetX == mTrailPos[i][0] && mTargetY - 1 == mTrailPos[i][1]) {
						return false;
					}
				}
			}
			if(Gaminfo.gamemode == 3 && !isStart) {
				int leftWall = mWall[mTargetY][mTargetX] & MapDesign.LEFT;
				int rightWall = mWall[mTargetY][mTargetX] & MapDesign.RIGHT;
				if(leftWall == 0 || rightWall == 0) {
					isBallStop = true;
					return false;
				}
			}
			
			break;
			
			case 4: // down
			if(mTargetY >= mMapSizeY-1) { // range out
				return false;
			}
			if(Gaminfo.gamemode == 2) {
				if(anotherBallX == mTargetX && anotherBallY-1 == mTargetY) {
					isBallStop = true;
					return false;
				}
			}
			if(Gaminfo.gamemode == 4) {
				if((mWall[mTargetY+1][mTargetX] & MapDesign.LTOP) > 0 || (mWall[mTargetY+1][mTargetX] & MapDesign.RTOP) > 0) { 
							//wall edge exists..
					return false;
				}
			}
			if((mWall[mTargetY][mTargetX] & MapDesign.BOTTOM) > 0 || (mWall[mTargetY+1][mTargetX] & MapDesign.TOP) > 0) {
					//wall exists..
				if(isFireOn && tmpFireCount > 0) {
					tmpFireCount--;
					return true;
				}
				return false;
			}
			if(Gaminfo.gamemode == 5) {
				for(int i=0; i < mTrailPos.Length-1; i++) {
					if(mTargetX == mTrailPos[i][0] && mTargetY+1 == mTrailPos[i][1]) {
						return false;
					}
				}
			}
			if(Gaminfo.gamemode == 3 && !isStart) {
				int leftWall = mWall[mTargetY][mTargetX] & MapDesign.LEFT;
				int rightWall = mWall[mTargetY][mTargetX] & MapDesign.RIGHT;
				if(leftWall == 0 || rightWall == 0) {
					isBallStop = true;
					return false;
				}
			}
			
			break;
		}
		
		return true;
		
	}
	
	/// <summary>
	/// Sets up the ball before any move. It stores the start cell, the map size and the grid and
	/// trail arrays, then recounts Gaminfo.goalCount from zero over mGoal[row][column]. It counts
	/// cells equal to 1 and, in mode 2, also cells equal to 5.
	/// </summary>
	public void initBall(int x, int y, int sizex, int sizey, int[][] wall, int[][] goal, float unit, int no, int[][] trailpos) {
		mX = x;
		mY = y;
		mMapSizeX = sizex;
		mMapSizeY = sizey;
		mTargetX = mX;
		mTargetY = mY;
		mWall = wall;
		mGoal = goal;
		mUnit = unit;
		mBallNo = no;
		mTrailPos = trailpos;

		Gaminfo.goalCount = 0;
		for(int i = 0; i < sizey; i++) {
			for(int j = 0; j < sizex; j++) {
				if(mGoal[i][j] == 1) {
					Gaminfo.goalCount ++;
				}
				if(Gaminfo.gamemode == 2 && mGoal[i][j] == 5) {
					Gaminfo.goalCount ++;
				}
			}
		}
		Debug.Log("initBall: x=" + x + " y=" + y + " goal count=" + Gaminfo.goalCount);
	}
	
	/// <summary>
	/// Arms the fire. The string gives how many walls may be blasted and also serves as bombType,
	/// so 2 allows two walls and uses up a Bomb2. int.Parse throws on text that is not a number.
	/// </summary>
	public void FireEffOn(string t) {

		SoundManager.instance.PlaySound (10);

		fireCount = int.Parse(t);
		bombType = fireCount;
		WallSetTrigger(true);
		fireEff.SetActive(true);
		isFireOn = true;
	}
	
	/// <summary>
	/// Switches every object currently tagged Wall between trigger and solid collider. Inactive
	/// walls are not returned by FindGameObjectsWithTag.
	/// </summary>
	private void WallSetTrigger(bool val) {
		GameObject[] wallList = GameObject.FindGameObjectsWithTag("Wall");     
		for(int i=0; i < wallList.Length; i++) {
			BoxCollider w = wallList[i].GetComponent<BoxCollider>();
			w.isTrigger = val;	
		}
	}
		
	/// <summary>
	/// Returns the resting cell, not the rolling position. The other ball reads it in mode 2.
	/// </summary>
	public Vector2 GetCurrentPos() {
		return new Vector2(mX, mY);
	}
	

	public int getBallState(){
		return ballState;
	}

	/// <summary>
	/// Turns the mode 4 rotating edge a quarter turn around the pivot from getRotateWallPos. RTOP
	/// on the pivot cell becomes DLEFT on it, then LTOP on the cell to its left, then ULEFT on the
	/// cell above, then RTOP again. Nothing turns when the pivot is on row or column 0 or off the
	/// map, and that includes the (0, 0) returned when no edge exists.
	/// </summary>
	public void UpdateWall() {
		
		Vector2 pos = getRotateWallPos();
		if(pos.x <= 0 || pos.y <= 0) {
			return ;
		}
		if(pos.x >= mMapSizeX || pos.y >= mMapSizeY) {
			return ;
		}

		if((mWall[(int)pos.y][(int)pos.x] & MapDesign.RTOP) > 0) {
			mWall[(int)pos.y][(int)pos.x] -= MapDesign.RTOP;
			mWall[(int)pos.y][(int)pos.x] += MapDesign.DLEFT;
		}else if((mWall[(int)pos.y][(int)pos.x] & MapDesign.DLEFT) > 0) {
			mWall[(int)pos.y][(int)pos.x] -= MapDesign.DLEFT;
			mWall[(int)pos.y][(int)pos.x-1] += MapDesign.LTOP;
		}else if((mWall[(int)pos.y][(int)pos.x-1] & MapDesign.LTOP) > 0) {
			mWall[(int)pos.y][(int)pos.x-1] -= MapDesign.LTOP;
			mWall[(int)pos.y-1][(int)pos.x] += MapDesign.ULEFT;
		}else if((mWall[(int)pos.y-1][(int)pos.x] & MapDesign.ULEFT) > 0) {
			mWall[(int)pos.y-1][(int)pos.x] -= MapDesign.ULEFT;
			mWall[(int)pos.y][(int)pos.x] += MapDesign.RTOP;
		}		
		
		// In the tutorial, each turn advances one step.
		if(isTutorial) {
			mTutorialStep++;
			mTutorialDir = Gaminfo.tutorialDir[Gaminfo.gamemode][mTutorialStep];
			UIRoot.SendMessage("SetTutorial", ""+mTutorialStep);
		}
		
	}
	
	/// <summary>
	/// Scans rows, then columns, for the first cell holding a rotating-edge flag and converts that
	/// cell into the pivot. RTOP and DLEFT sit on the pivot itself, ULEFT on the cell above it (so
	/// row + 1) and LTOP on the cell to its left (so column + 1). Returns (0, 0) when no flag is
	/// found.
	/// </summary>
	public Vector2 getRotateWallPos() {
		Vector2 pos = new Vector2(0, 0);
		for(int i = 0; i < mMapSizeY; i++) {
			for(int j = 0; j < mMapSizeX; j++) {
				if((mWall[i][j] & MapDesign.RTOP) > 0 || (mWall[i][j] & MapDesign.DLEFT) > 0) {
					pos.x = j;
					pos.y = i;
					return pos;
				}else if((mWall[i][j] & MapDesign.ULEFT) > 0){
					pos.x = j;
					pos.y = i+1;
					return pos;
				}else if((mWall[i][j] & MapDesign.LTOP) > 0){
					pos.x = j+1;
					pos.y = i;
					return pos;
				}
			}			
		}
		return pos;
	}
	
	/// <summary>
	/// Starts a move from a direction string, 1 for right through 4 for down, while the ball is
	/// idle. Planning, force and trail handling are the same as for a swipe.
	/// </summary>
	public void MoveBall(string dir) {

		if(ballState !=	0) {
			return ;
		}

		ballDir = System.Convert.ToInt32(dir);
		
		if(calculateTarget()) {
			
			if(ballDir == 1) {
				rb.AddForce(Vector3.right * moveForce); 
			}else if(ballDir == 2) {
				rb.AddForce(Vector3.forward * moveForce); 
			}else if(ballDir == 3) {
				rb.AddForce(Vector3.left * moveForce); 
			}else if(ballDir == 4) {
				rb.AddForce(Vector3.back * moveForce); 
			}
			ballState = 1;	
			SoundManager.instance.PlaySound (1);
			if(Gaminfo.gamemode == 5) {
				MoveTrailBall();
			}
		}
	}
}
