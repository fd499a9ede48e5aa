using System;
using UnityEngine;

/// <summary>
/// An example of the two components that no scene holds: a 2D Ball swiped along a small grid
/// until it stops on its goal and fades, and a Player walked with the right arrow, then stopped.
/// </summary>
public static class Program {
	public static void Main() {
		Engine.Reset();
		// A 4x4 grid of 1-unit cells: a wall on the right of (2, 0), and the goal there.
		int[][] wall = { new int[] { 0, 0, 2, 0 }, new int[4], new int[4], new int[4] };
		int[][] goal = { new int[] { 0, 0, 1, 0 }, new int[4], new int[4], new int[4] };
		GameObject go = new GameObject("Ball", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D));
		go.transform.position = new Vector3(-3f, 3.3f, -0.5f);
		Ball ball = go.AddComponent<Ball>();
		ball.moveForce = 300;
		ball.initBall(0, 0, 4, 4, wall, goal, 1);
		Engine.Frame();
		Engine.Swipe(Camera.main.WorldToScreenPoint(new Vector3(-3f, 0, 3.3f)), "right");
		Engine.RunSeconds(1);
		Console.WriteLine("ball ended at " + go.transform.position + ", alpha " + go.GetComponent<SpriteRenderer>().color.a);

		GameObject player = new GameObject("Player");
		GameObject model = new GameObject("Model", typeof(Animator));
		model.transform.SetParent(player.transform);
		player.AddComponent<Player>().playerModel = model;
		Engine.Axis("Horizontal", 1);
		Engine.RunSeconds(1);
		Console.WriteLine("player walked right to " + player.transform.position + ", turned " + player.transform.rotation.eulerAngles.z + " degrees, playing " + model.GetComponent<Animator>().state);
		Engine.Axis("Horizontal", 0);
		Engine.Frame();
		Console.WriteLine("player stopped at " + player.transform.position + ", playing " + model.GetComponent<Animator>().state);
	}
}
