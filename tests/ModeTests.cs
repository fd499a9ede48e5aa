/*
 * Plays one stage of each special mode, 1 to 5, and the tutorial stage 0 of every mode, checking
 * where balls stop, what bombs, walls, goals and trails do, and that the result window appears.
 * Cells read as (x, y) with y growing downward, as the down swipe from (4,0) to (4,4) shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ModeTests : Play {
	const string UI = "Canvas/GameUI/";
	/// <summary>
	/// Indexed by the tutorial's direction codes 1 to 4; code 0 is not a swipe, so its slot is
	/// null.
	/// </summary>
	static readonly string[] dirs = { null, "right", "up", "left", "down" };

	[Fact]
	public void BombsAreCountedAndAUsedBombBreaksAsManyWallsAsItsCharges() {
		Ball3d ball = StartGame(1, 1);
		Swipe(null, "right");
		AssertCell(4, 0, ball);
		Assert.Equal("1", Text(UI + "BombMenu/Bomb2/Text"));
		Click(UI + "BombMenu/Bomb1");
		Swipe(null, "down");
		// With Bomb1 the ball gets only one cell further, to (4,1); with Bomb2 it reaches (4,4)
		// and no Wall-tagged object is left.
		AssertCell(4, 1, ball);

		Click(UI + "BombMenu/Bomb2");
		Swipe(null, "down");
		AssertCell(4, 4, ball);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Wall"));
		Assert.Equal("0", Text(UI + "BombMenu/Bomb2/Text"));
		Assert.True(GameObject.Find("smoke1_alpha") == null);
		Engine.RunSeconds(1);
		Assert.True(Shown(UI + "Result"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void DualBallsBlockEachOtherTakeTheirOwnGoalsAndASwipeStartsOnABall() {
		Ball3d ball = StartGame(2, 1);
		Ball3d ball2 = GameObject.Find("Ball2").GetComponent<Ball3d>();
		Swipe(null, "down");
		// A swipe that starts off both balls moves neither.
		AssertCell(0, 0, ball);
		Swipe("Ball", "down");
		AssertCell(0, 3, ball);
		Assert.Equal(1, Gaminfo.goalCount);
		Swipe("Ball2", "up");
		// Ball2's up swipe ends at (0,4), the cell just below Ball at (0,3).
		AssertCell(0, 4, ball2);
		Swipe("Ball2", "right");
		AssertCell(4, 4, ball2);
		Engine.RunSeconds(1);
		Assert.True(Shown(UI + "Result"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ClassicBallStopsAtTheFirstSideOpening() {
		Ball3d ball = StartGame(3, 1);
		Swipe(null, "left");
		AssertCell(1, 0, ball);
		Assert.Equal(0, Gaminfo.goalCount);
	}

	[Fact]
	public void TappedMovingWallTurnsAQuarterAndStopsTheBall() {
		Ball3d ball = StartGame(4, 1);
		GameObject wall = GameObject.Find("movingwall");
		Vector3 before = wall.transform.position;
		Tap("Ball");
		Assert.Equal(before, wall.transform.position);
		Tap("movingwall");
		// 1.5 * 7.2 / 16 is 0.675, so the turned wall ends 0.675 lower on both x and z, at height
		// 0.5.
		Assert.Equal(new Vector3(before.x - 1.5f * 7.2f / 16, 0.5f, before.z - 1.5f * 7.2f / 16), wall.transform.position);
		Assert.Equal(new Vector2(2, 2), ball.getRotateWallPos());
		Swipe(null, "right");
		AssertCell(0, 2, ball);
		Swipe("Ball", "right");
		// The ball stops at (1,2), next to the turned wall, which now reports cell (2,2).
		AssertCell(1, 2, ball);
		Swipe("Ball", "down");
		AssertCell(1, 4, ball);
		Engine.RunSeconds(1);
		Assert.True(Shown(UI + "Result"));
	}

	[Fact]
	public void TrailFollowsTheHeadWhichCannotCrossIt() {
		Ball3d ball = StartGame(5, 1);
		Swipe(null, "up");
		AssertCell(0, 1, ball);
		Swipe(null, "right");
		AssertCell(4, 1, ball);
		float unit = 7.2f / 16;
		// With a unit of 0.45, trail1 sits at (1.35, 0.5, 1.65) and trail2 at (0, 0.5, 1.65), 1.35
		// apart on x.
		Assert.Equal(new Vector3(-3.6f + 11 * unit, 0.5f, 3.9f - 5 * unit), GameObject.Find("trail1").transform.position);
		Assert.Equal(new Vector3(-3.6f + 8 * unit, 0.5f, 3.9f - 5 * unit), GameObject.Find("trail2").transform.position);
		Assert.Equal(1, Gaminfo.goalCount);
		Swipe(null, "left");
		AssertCell(4, 1, ball);
		Assert.Empty(Engine.errors);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	public void TutorialHandShowsEachMoveTakesOnlyThatMoveAndEndsInTheResult(int mode) {
		Ball3d ball = StartGame(mode, 0);
		int[] td = Gaminfo.tutorialDir[mode];
		string first = mode == 2 ? "Ball2" : mode == 4 ? "Ball" : null;
		Assert.True(Shown(UI + "Hand"));
		// The hand points along the first move: code 3 (left) gives (3 - 1) * 90 = 180 degrees,
		// and code 0 gives 0.
		Assert.Equal(td[0] == 0 ? 0 : (td[0] - 1) * 90, Engine.Path(UI + "Hand").transform.rotation.eulerAngles.z);
		Vector2 start = GameObject.Find(first ?? "Ball").GetComponent<Ball3d>().GetCurrentPos();
		// The swipe goes another way than the one shown, left when that is right and right
		// otherwise, so the piece must stay put.
		Swipe(first, td[0] == 1 ? "left" : "right");
		Assert.Equal(start, GameObject.Find(first ?? "Ball").GetComponent<Ball3d>().GetCurrentPos());

		// Every entry but the last is played; a positive entry is a swipe, and a zero is a bomb in
		// mode 1 or a wall tap otherwise.
		for (int step = 0; step < td.Length - 1; step++) {
			if (td[step] > 0) {
				// In mode 2 the first two moves are Ball2's and the rest are Ball's.
				Swipe(mode == 2 ? (step < 2 ? "Ball2" : "Ball") : first, dirs[td[step]]);
			} else if (mode == 1) {
				Click(UI + "BombMenu/Bomb1");
			} else {
				Tap("movingwall");
				if (step == 2) {
					// A fourth tap, past the tutorial's turns, is ignored.
					Tap("movingwall");
				}
			}
		}
		Engine.RunSeconds(1);
		Assert.True(Shown(UI + "Result"));
		Assert.True(Shown(UI + "Result/window/Star3"));
		Assert.False(Shown(UI + "Hand"));
		Assert.Empty(Engine.errors);
	}
}
