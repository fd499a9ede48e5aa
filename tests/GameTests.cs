/*
 * Plays whole stages of the game scene through the shared Play helpers and checks the in-game UI,
 * the maze built from the map, ball moves, the result window, saved progress and the pause menu.
 * Each test sets Gaminfo statics or PlayerPrefs first; StartGame then loads the scene and returns
 * the ball, which later steps move by swipes, arrow buttons or clicks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play {
	const string UI = "Canvas/GameUI/";

	static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

	[Fact]
	public void StartShowsHeaderTimerStarsAndBuildsTheMazeFromTheMap() {
		// Stars are stored under mode_stage, here mode 1 stage 1, so two stars show Star2 but not
		// Star3.
		PlayerPrefs.SetInt("1_1", 2);
		Ball3d ball = StartGame(1, 1);
		Engine.RunSeconds(2);
		Assert.Equal("Bomb Maze", Text(UI + "TopMenu/Header/Text"));
		Assert.Equal("Level01", Text(UI + "TopMenu/Level1"));
		// Level2 shows the stage number plus one: "02" for stage 1, and "03" once Next has moved
		// on to stage 2.
		Assert.Equal("02", Text(UI + "TopMenu/Level2"));
		Assert.Equal("00:02", Text(UI + "TopMenu/Time2"));
		Assert.True(Shown(UI + "TopMenu/Star2"));
		Assert.False(Shown(UI + "TopMenu/Star3"));
		Assert.True(Shown(UI + "BottomMenu/Sound/Icon2"));
		Assert.True(Shown(UI + "BombMenu"));
		Assert.False(Shown(UI + "ArrowBtn"));
		Assert.Equal(new[] { "bottom_4_1", "bottom_4_2" }, Tagged("Wall").Select(w => w.name));
		Assert.Equal(4, Tagged("Border").Length);
		Assert.Single(Tagged("Goal"));
		Assert.Single(Tagged("Bomb2"));
		AssertCell(0, 0, ball);
		Assert.Equal(new Vector3(-2.7f, 0.5f, 3f), ball.transform.position);
		Assert.Equal(1, Gaminfo.goalCount);
		Assert.False(Shown("Ball2Explosion"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SwipeOrArrowRollsToTheLastFreeCellTakingGoalsAndTheLastGoalBringsTheResult() {
		Ball3d ball = StartGame(0, 1);
		// A null target starts the swipe at the screen centre rather than on the ball.
		Swipe(null, "right");
		AssertCell(2, 0, ball);
		Assert.Equal(1, Gaminfo.goalCount);
		Assert.Single(Tagged("Goal"));

		Click(UI + "BottomMenu/Dir");
		// With the arrow buttons turned on, a swipe no longer moves the ball; only the arrow
		// button does.
		Swipe(null, "down");
		AssertCell(2, 0, ball);
		Click(UI + "ArrowBtn/Down");
		Engine.RunSeconds(0.5f);
		AssertCell(2, 4, ball);
		Assert.Equal(0, Gaminfo.goalCount);
		// The last goal is taken at once, but the result window shows only after about another
		// second.
		Assert.False(Shown(UI + "Result"));
		Engine.RunSeconds(1);
		Assert.True(Shown(UI + "Result"));
		Assert.False(Shown(UI + "ArrowBtn"));
	}

	[Fact]
	public void ResultGivesStarsByTimeKeepsTheBestTimeUnlocksTheNextStageAndShowsAnAd() {
		// A stored best of 1.5 s beats the 55-second run, so it is kept and reads 00:01 while the
		// record shows the new time.
		PlayerPrefs.SetFloat("T_0_1", 1.5f);
		Gaminfo.openlevel[0] = 1;
		StartGame(0, 1);
		Engine.RunSeconds(55);
		FinishSimpleStage2();
		Assert.True(Shown(UI + "Result/window/Star2"));
		Assert.False(Shown(UI + "Result/window/Star3"));
		Assert.Equal(2, PlayerPrefs.GetInt("0_1"));
		// mode0 becomes 2, one past the stage just finished.
		Assert.Equal(2, PlayerPrefs.GetInt("mode0"));
		Assert.Equal("00:01", Text(UI + "Result/window/TextBest"));
		Assert.StartsWith("00:5", Text(UI + "Result/window/TextRecord"));
		Assert.Equal(1.5f, PlayerPrefs.GetFloat("T_0_1"));
		Assert.Contains("interstitial shown", Engine.log);

		Click(UI + "Result/Next");
		Assert.Equal("2", Gaminfo.mapno);
		Assert.Equal("03", Text(UI + "TopMenu/Level2"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ControlsPauseResumeSoundArrowsRetryAndHome() {
		Gaminfo.sound = 1;
		Ball3d ball = StartGame(0, 1);
		Click(UI + "BottomMenu/Pause");
		Assert.True(Shown(UI + "PauseMenu"));
		Click(UI + "PauseMenu/Resume");
		Assert.False(Shown(UI + "PauseMenu"));
		Escape();
		Assert.True(Shown(UI + "PauseMenu"));
		Click(UI + "PauseMenu/Resume");

		Click(UI + "BottomMenu/Sound");
		Assert.Equal(0, Gaminfo.sound);
		Assert.True(Shown(UI + "BottomMenu/Sound/Icon2"));
		Assert.False(Shown(UI + "BottomMenu/Sound/Icon"));
		Click(UI + "BottomMenu/Dir");
		Assert.True(Shown(UI + "ArrowBtn"));
		Click(UI + "ArrowBtn/Right");
		AssertCell(2, 0, ball);

		Click(UI + "BottomMenu/Pause");
		// Retry reloads the stage, so the ball is looked up again; the arrow mode is still on
		// after the reload.
		Click(UI + "PauseMenu/Retry");
		ball = Engine.Path("Ball").GetComponent<Ball3d>();
		AssertCell(0, 0, ball);
		Assert.True(Shown(UI + "ArrowBtn"));
		Click(UI + "BottomMenu/Pause");
		Click(UI + "PauseMenu/Home");
		Assert.Equal("menu", Engine.sceneName);
		Assert.True(Shown("Canvas/Gamemode"));
	}
}
