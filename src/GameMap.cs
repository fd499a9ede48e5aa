using UnityEngine;

/// <summary>
/// Builds the stage of Gaminfo.gamemode and Gaminfo.mapno on the grid that Ball3d and TrailBall
/// reckon with: cell (x, y) centres at x = -3.6 + (2+3x)*unit, z = 3.9 - (2+3y)*unit, 2-unit cells
/// between 1-unit grid lines. Walls are named side_x_y, as Ball3d parses them. In the moving maze
/// a tap on the rotating wall turns it; in the tutorial only while its move is a turn.
/// </summary>
public class GameMap : MonoBehaviour {
	public GameObject ball;
	public GameObject ball2;
	public GameObject wall;
	public GameObject border;
	public GameObject movingWall;
	public GameObject goal;
	public GameObject goal2;
	public GameObject bomb;
	public GameObject bomb2;
	public GameObject bomb3;
	public GameObject trail;

	private MapDesign mMap;
	private float mUnit;
	private GameObject mMovingWall;
	private int mTurns;

	void Start () {
		mMap = new MapDesign();
		mMap.loadMap(Gaminfo.modestr[Gaminfo.gamemode], Gaminfo.mapno);
		int w = mMap.getSizeX();
		int h = mMap.getSizeY();
		mUnit = 7.2f / (3 * w + 1);
		int[][] walls = mMap.getWalls();
		int[][] goals = mMap.getGoals();
		int[][] trailpos = mMap.getTrailPos();

		// Goal values: 1 goal, 2/3/4 bomb of 1/2/3 charges, 5 the second ball's goal.
		GameObject[] pieces = { null, goal, bomb, bomb2, bomb3, goal2 };
		string[] sides = { "top", "right", "bottom", "left" };
		for (int y = 0; y < h; y++) {
			for (int x = 0; x < w; x++) {
				for (int i = 0; i < 4; i++) {
					if ((walls[y][x] & (1 << i)) > 0) {
						GameObject wl = Instantiate(wall);
						wl.name = string.Format("{0}_{1}_{2}", sides[i], x, y);
						Place(wl, sides[i], x, y);
					}
				}
				if (goals[y][x] > 0) {
					GameObject piece = Instantiate(pieces[goals[y][x]]);
					piece.transform.position = Centre(x, y);
					piece.transform.localScale = new Vector3(mUnit, mUnit, mUnit);
				}
			}
		}

		float sizeX = (3 * w + 1) * mUnit;
		float sizeZ = (3 * h + 1) * mUnit;
		AddBorder(new Vector3(-3.6f + sizeX / 2, 0.5f, 3.9f - mUnit / 2), new Vector3(sizeX, 1, mUnit));
		AddBorder(new Vector3(-3.6f + sizeX / 2, 0.5f, 3.9f - sizeZ + mUnit / 2), new Vector3(sizeX, 1, mUnit));
		AddBorder(new Vector3(-3.6f + mUnit / 2, 0.5f, 3.9f - sizeZ / 2), new Vector3(mUnit, 1, sizeZ));
		AddBorder(new Vector3(-3.6f + sizeX - mUnit / 2, 0.5f, 3.9f - sizeZ / 2), new Vector3(mUnit, 1, sizeZ));

		if (Gaminfo.gamemode == 4) {
			mMovingWall = Instantiate(movingWall);
			mMovingWall.name = "movingwall";
			PlaceMovingWall();
		}

		int sx = mMap.getInitialPositionX();
		int sy = mMap.getInitialPositionY();
		if (Gaminfo.gamemode == 5) {
			sx = trailpos[0][0];
			sy = trailpos[0][1];
		}
		PlaceBall(ball, sx, sy);
		ball.GetComponent<Ball3d>().initBall(sx, sy, w, h, walls, goals, mUnit, 0, trailpos);

		if (Gaminfo.gamemode == 2) {
			ball2.SetActive(true);
			PlaceBall(ball2, mMap.getInitialPositionX2(), mMap.getInitialPositionY2());
			ball2.GetComponent<Ball3d>().initBall(mMap.getInitialPositionX2(), mMap.getInitialPositionY2(), w, h, walls, goals, mUnit, 1, trailpos);
		}

		if (Gaminfo.gamemode == 5) {
			for (int i = 1; i < trailpos.Length; i++) {
				GameObject tb = Instantiate(trail);
				tb.name = "trail" + i;
				PlaceBall(tb, trailpos[i][0], trailpos[i][1]);
				tb.SendMessage("InitPos", string.Format("{0}_{1}_{2}", trailpos[i][0], trailpos[i][1], mUnit));
			}
		}
	}

	void Update () {
		if (Gaminfo.gamemode != 4 || Input.touchCount != 1) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		RaycastHit hit;
		if (touch.phase == TouchPhase.Began && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit)) {
			// The tutorial (level 1 stage 1) takes a tap only at its turn steps, the 0s that lead its
			// Gaminfo.tutorialDir row.
			bool tutorial = Gaminfo.levelselect == 0 && Gaminfo.stageselect == 0;
			if (hit.transform.tag == "MovingWall" && (!tutorial || Gaminfo.tutorialDir[Gaminfo.gamemode][mTurns] == 0)) {
				mTurns++;
				ball.GetComponent<Ball3d>().UpdateWall();
				PlaceMovingWall();
			}
		}
	}

	// The rotating wall stands on the edge whose bit is set: LTOP and RTOP on the cell's top edge,
	// ULEFT and DLEFT on its left edge.
	private void PlaceMovingWall() {
		int[][] walls = mMap.getWalls();
		for (int y = 0; y < walls.Length; y++) {
			for (int x = 0; x < walls[y].Length; x++) {
				if ((walls[y][x] & (MapDesign.LTOP | MapDesign.RTOP)) > 0) {
					Place(mMovingWall, "top", x, y);
				}
				if ((walls[y][x] & (MapDesign.ULEFT | MapDesign.DLEFT)) > 0) {
					Place(mMovingWall, "left", x, y);
				}
			}
		}
	}

	private Vector3 Centre(int x, int y) {
		return new Vector3(-3.6f + (2 + 3 * x) * mUnit, 0.5f, 3.9f - (2 + 3 * y) * mUnit);
	}

	// A wall lies on the grid line beside its cell, 3 units long and 1 unit thick.
	private void Place(GameObject obj, string side, int x, int y) {
		Vector3 c = Centre(x, y);
		if (side == "top" || side == "bottom") {
			obj.transform.position = new Vector3(c.x, 0.5f, c.z + (side == "top" ? 1.5f : -1.5f) * mUnit);
			obj.transform.localScale = new Vector3(3 * mUnit, 1, mUnit);
		} else {
			obj.transform.position = new Vector3(c.x + (side == "left" ? -1.5f : 1.5f) * mUnit, 0.5f, c.z);
			obj.transform.localScale = new Vector3(mUnit, 1, 3 * mUnit);
		}
	}

	private void AddBorder(Vector3 position, Vector3 scale) {
		GameObject b = Instantiate(border);
		b.name = "border";
		b.transform.position = position;
		b.transform.localScale = scale;
	}

	// The ball is 1.2 units across, so its radius is 0.6 units.
	private void PlaceBall(GameObject b, int x, int y) {
		b.transform.position = Centre(x, y);
		b.transform.localScale = new Vector3(1.2f * mUnit, 1.2f * mUnit, 1.2f * mUnit);
	}
}
