/*
 * Moves a ball across a grid of cells when the player touches it and swipes in one of four
 * directions. The ball slides until it reaches the map edge or a wall, then snaps onto that cell.
 * If that cell holds an end goal, the ball fades out. initBall must supply the grid position,
 * size, wall and goal arrays and cell size before any swipe is handled.
 */
using UnityEngine;

using System.Collections;

	
public class Ball : MonoBehaviour 
{
	private const int DIR_NONE = 0;
	private const int DIR_RIGHT = 1;
	private const int DIR_UP = 2;
	private const int DIR_LEFT = 3;
	private const int DIR_DOWN = 4;

	private const int GOAL_NONE = 0;
	private const int GOAL_END = 1;

	public float moveForce = 1.0f;
	
	CircleCollider2D col;
	Rigidbody2D rb;

	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;

	/// <summary>
	/// 0 means idle and accepting swipes, 1 means sliding toward mTargetPosition, and 2 means a
	/// goal was reached, so input stops.
	/// </summary>
	private int ballState;
	private int ballDir;
	private bool ballTouched;
	private int mX;
	private int mY;
	private int mMapSizeX;
	private int mMapSizeY;
	private int mTargetX;
	private int mTargetY;
	/// <summary>
	/// Both grids are indexed [row y][column x], and row y grows downward. Each mWall cell holds
	/// MapDesign side flags combined as bits.
	/// </summary>
	private int[][] mWall;
	private int[][] mGoal;
	private Vector2 mTargetPosition;
	private float mUnit;
	
	// Use this for initialization
	void Start () 
	{
		col = gameObject.GetComponent<CircleCollider2D>();
		rb = gameObject.GetComponent<Rigidbody2D>();

		ballState = 0;
		ballTouched = false;
		ballDir = DIR_NONE;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			if (ballState == 0 && touch.phase == TouchPhase.Began)
			{
				Vector3 point = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
			    Vector2 touchPos = new Vector2 (point.x, point.y);
  
				// A swipe only begins if the touch lands on this ball's own collider.
				if (col == Physics2D.OverlapPoint(touchPos))
				{
					firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
					ballTouched = true;
				}
			}
			
			if (ballTouched && touch.phase == TouchPhase.Ended)
			{
				secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
				currentSwipe.Normalize();
				
				// The swipe is normalized, so it counts as up only if its sideways part is under
				// 0.5. A near-diagonal swipe such as (0.707, 0.707) matches no direction and is
				// ignored.
				if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
				{
					Debug.Log("up swipe");
					ballDir = DIR_UP;
					if (calculateTarget())
					{
						rb.AddForce (Vector2.up * moveForce);
						ballState = 1;
					}
				}
				if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
				{
					Debug.Log("down swipe");
					ballDir = DIR_DOWN;
					if (calculateTarget())
					{
						rb.AddForce (Vector2.down * moveForce);
						ballState = 1;
					}
				}
				if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
				{
					Debug.Log("left swipe");
					ballDir = DIR_LEFT;
					if (calculateTarget())
					{
						rb.AddForce (Vector2.left * moveForce);
						ballState = 1;
					}
				}
				if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
				{
					Debug.Log("right swipe");
					ballDir = DIR_RIGHT;
					if (calculateTarget())
					{
						rb.AddForce (Vector2.right * moveForce);
						ballState = 1;
					}
				}

				ballTouched = false;
			}
		}

		if (ballState == 1)
		{
			float distance = Vector2.Distance(mTargetPosition, new Vector2(gameObject.transform.position.x, gameObject.transform.position.y));
			// The ball stops once it is within 0.25 units of the target. It then snaps exactly
			// onto the cell centre and its velocity is zeroed.
			if (distance < 0.25f)
			{
				ballState = 0;
				ballDir = DIR_NONE;
				rb.velocity = Vector2.zero;

				mX = mTargetX;
				mY = mTargetY;
				gameObject.transform.position = new Vector3(mTargetPosition.x, mTargetPosition.y, gameObject.transform.position.z);

				if (mGoal[mY][mX] == GOAL_END)
				{
					// The goal array is the one passed to initBall, so clearing it here changes
					// the caller's array too.
					mGoal[mY][mX] = GOAL_NONE;
					ballState = 2; // clear
					StartCoroutine(DisappearBall());
				}
			}
		}
	}
	
	IEnumerator DisappearBall()
	{
		var sprite_renderer = GetComponent<SpriteRenderer>();
		float alpha = 1.0f;
		// Alpha is applied as 1, 0.75, 0.5 and 0.25 over four frames, shrinking the scale by 0.2
		// in total, and the last step sets it fully transparent.
		while (alpha > 0)
		{
			yield return null;
			sprite_renderer.color = new Color(sprite_renderer.color.r, sprite_renderer.color.g, sprite_renderer.color.b, alpha);
			alpha -= 0.25f;

			gameObject.transform.localScale -= new Vector3(0.05f, 0.05f, 0);
		}
		sprite_renderer.color = new Color(sprite_renderer.color.r, sprite_renderer.color.g, sprite_renderer.color.b, 0.0f);

		yield return null;
	}
	
	bool calculateTarget()
	{
		int vx = 0;
		int vy = 0;
		switch (ballDir)
		{
			case DIR_RIGHT:
					vx = 1;
					vy = 0;
					break;
			case DIR_UP:
					vx = 0;
					vy = -1;
					break;
			case DIR_LEFT:
					vx = -1;
					vy = 0;
					break;
			case DIR_DOWN:
					vx = 0;
					vy = 1;
					break;
		}

		mTargetX = mX;
		mTargetY = mY;
		// The target steps one cell at a time until isValidMove refuses, so it ends at the last
		// reachable cell in that direction.
		while (isValidMove())
		{
			mTargetX += vx;
			mTargetY += vy;
		}

		if (mTargetX == mX && mTargetY == mY)
		{
			Debug.Log ("dont move!!");
			return false;
		}
		
		// Converts grid indices to a world-space cell centre. For example, unit 1 and target (2,1)
		// give x = -3.5 + 2 + 0.5 = -1.0 and y = 3.8 - 1 - 0.5 = 2.3.
		mTargetPosition = new Vector3(-3.5f + mUnit * mTargetX + mUnit/2, 3.8f - mUnit * mTargetY - mUnit/2, -0.5f);

		Debug.Log ("calculateTarget: targetX=" + mTargetX + " targetY=" + mTargetY);

		return true;
	}
	
	bool isValidMove()
	{
		// A step is blocked by the map edge, by a wall flag on the current cell's side, or by the
		// opposite side of the neighbouring cell. This means a wall only needs to be recorded on
		// one of the two cells.
		switch (ballDir)
		{
			case DIR_LEFT:
					if (mTargetX <= 0)	return false;
					if ((mWall [mTargetY][mTargetX] & MapDesign.LEFT) > 0)	return false;
					if ((mWall [mTargetY][mTargetX -1] & MapDesign.RIGHT) > 0)	return false;
					break;
			case DIR_RIGHT:
					if (mTargetX >= mMapSizeX-1)	return false;
					if ((mWall [mTargetY][mTargetX] & MapDesign.RIGHT) > 0)	return false;
					if ((mWall [mTargetY][mTargetX +1] & MapDesign.LEFT) > 0)	return false;
					break;
			case DIR_UP:
					if (mTargetY <= 0)	return false;
					if ((mWall [mTargetY][mTargetX] & MapDesign.TOP) > 0)	return false;
					if ((mWall [mTargetY -1][mTargetX] & MapDesign.BOTTOM) > 0)	return false;
					break;
			case DIR_DOWN:
					if (mTargetY >= mMapSizeY-1)	return false;
					if ((mWall [mTargetY][mTargetX] & MapDesign.BOTTOM) > 0)	return false;
					if ((mWall [mTargetY +1][mTargetX] & MapDesign.TOP) > 0)	return false;
					break;
		}
		
		return true;
	}
	
	/// <summary>
	/// This must be called before the first swipe. The wall and goal arrays are kept by reference,
	/// not copied.
	/// </summary>
	public void initBall(int x, int y, int sizex, int sizey, int[][] wall, int[][] goal, float unit)
	{
		Debug.Log ("initBall: x=" + x + " y=" + y);

		mX = x;
		mY = y;
		mMapSizeX = sizex;
		mMapSizeY = sizey;
		mTargetX = mX;
		mTargetY = mY;
		mWall = wall;
		mGoal = goal;
		mUnit = unit;
	}
}
