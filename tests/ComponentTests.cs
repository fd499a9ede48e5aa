/*
 * Drives the 2D Ball and the Player components on bare game objects with no scene loaded, feeding
 * input straight through Engine and checking position, sprite alpha, the goal grid and the
 * animator state.
 */
using UnityEngine;
using Xunit;

public class ComponentTests : Play {
	[Fact]
	public void Ball2DSlidesToTheLastFreeCellAndFadesOutOnItsGoal() {
		int[][] wall = { new int[] { 0, 0, 0, 0 }, new int[] { 0, 0, 0, 0 }, new int[] { 0, 0, 2, 0 }, new int[4] };
		int[][] goal = { new int[] { 0, 0, 0, 0 }, new int[4], new int[] { 0, 0, 1, 0 }, new int[4] };
		GameObject go = new GameObject("Ball", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D));
		go.transform.position = new Vector3(-3f, 1.3f, 0);
		Ball ball = go.AddComponent<Ball>();
		ball.moveForce = 300;
		// The goal grid is the same array the test reads afterwards, so the ball taking its goal
		// shows up as goal[2][2] going from 1 to 0.
		ball.initBall(0, 2, 4, 4, wall, goal, 1);
		Engine.Frame();
		Engine.Swipe(new Vector2(60, 1200), "right");
		Engine.RunSeconds(1);
		// A swipe begun at this screen point leaves the ball where it was; only the next one,
		// started lower on the screen, moves it.
		Assert.Equal(new Vector3(-3f, 1.3f, 0), go.transform.position);

		Engine.Swipe(new Vector2(60, 770), "right");
		Engine.RunSeconds(1);
		Assert.Equal(new Vector3(-1f, 1.3f, 0), go.transform.position);
		Assert.Equal(0f, go.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(0, goal[2][2]);
	}

	[Fact]
	public void PlayerRightArrowMovesAndTurnsItRunningAndNoInputIdles() {
		GameObject player = new GameObject("Player");
		GameObject model = new GameObject("Model", typeof(Animator));
		player.AddComponent<Player>().playerModel = model;
		Engine.Axis("Horizontal", 1);
		// One second at full axis moves the player 2 units, so it runs at 2 units per second, and
		// facing right reads as 270 degrees about z.
		Engine.RunSeconds(1);
		Assert.Equal(new Vector3(2f, 0, 0), player.transform.position);
		Assert.Equal(270f, player.transform.rotation.eulerAngles.z);
		Assert.Equal("A_run", model.GetComponent<Animator>().state);
		Engine.Axis("Horizontal", 0);
		Engine.Frame();
		Assert.Equal(new Vector3(2f, 0, 0), player.transform.position);
		Assert.Equal("A_idle", model.GetComponent<Animator>().state);
	}
}
