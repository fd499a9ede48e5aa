/*
 * Walks the menu scene: mode select, the level list, the stage grid, back and escape handling,
 * settings, help, the remove-ads purchase and the return from a game to the stage grid. Progress
 * comes from the PlayerPrefs key mode0, set before the menu opens, and star counts from per-stage
 * keys such as 0_1.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play {
	const string Levels = "Canvas/LevelSelect/ScrollView/panel/";
	const string Stages = "Canvas/StageSelect/ScrollView/panel/";

	[Fact]
	public void ModeSelectListsLevelsWithProgressAndLocks() {
		// With 100 stages cleared, level 0 reads 100/100, level 1 is open at 0/100 and level 2
		// stays locked.
		PlayerPrefs.SetInt("mode0", 100);
		Open("menu");
		Click("Canvas/Gamemode/Menu1");
		Assert.False(Shown("Canvas/Gamemode"));
		Assert.Equal(10, Engine.Path("Canvas/LevelSelect/ScrollView/panel").transform.childCount);
		Assert.Equal("Level 01", Text(Levels + "0/Text"));
		Assert.Equal("100/100", Text(Levels + "0/Progress"));
		Assert.Equal("0/100", Text(Levels + "1/Progress"));
		Assert.False(Shown(Levels + "1/lock"));
		Assert.Equal("0/100", Text(Levels + "2/Progress"));
		Assert.True(Shown(Levels + "2/lock"));
		// Engine.Click returns false on the locked level, so the assert checks that the click is
		// refused.
		Assert.False(Engine.Click(Levels + "2"));
		Click(Levels + "1");
		Assert.Equal("Unlocked(Clone)", Engine.Path(Stages + "0").name);

		// Every level finished: the last one stays open.
		PlayerPrefs.SetInt("mode0", 970);
		Click("Canvas/StageSelect/Back");
		Click("Canvas/LevelSelect/Back");
		Click("Canvas/Gamemode/Menu1");
		// 970 is nine full levels of 100 plus the 70 stages of level 9, so that level reads 70/70.
		Assert.Equal("100/100", Text(Levels + "8/Progress"));
		Assert.Equal("70/70", Text(Levels + "9/Progress"));
		Assert.False(Shown(Levels + "9/lock"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LevelShowsStagesClearedWithStarsNextPlayableAndLocked() {
		// A mode0 of 9 leaves stage index 9, labelled "10", as the next playable stage and stage
		// 10 locked.
		PlayerPrefs.SetInt("mode0", 9);
		PlayerPrefs.SetInt("0_0", 3);
		PlayerPrefs.SetInt("0_1", 1);
		Open("menu");
		Click("Canvas/Gamemode/Menu1");
		Click(Levels + "0");
		Assert.Equal("Level 01", Text("Canvas/StageSelect/Title/Text"));
		Assert.True(Shown(Stages + "0/Star3"));
		Assert.True(Shown(Stages + "1/Star1"));
		Assert.False(Shown(Stages + "1/Star2"));
		Assert.False(Shown(Stages + "2/Star1"));
		Assert.Equal("10", Text(Stages + "9/Text"));
		Assert.Equal("Unlocked(Clone)", Engine.Path(Stages + "9").name);
		Assert.Equal("Locked(Clone)", Engine.Path(Stages + "10").name);
		Assert.False(Engine.Click(Stages + "10"));
		// The grid is expected to scroll to 1 - 2/25 = 0.92 rather than the top, compared to four
		// decimal places.
		Assert.Equal(1f - 2f / 25f, Engine.Path("Canvas/StageSelect/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition, 4);
	}

	[Fact]
	public void StageStartsTheGameWithItsMapNumber() {
		PlayerPrefs.SetInt("mode0", 101);
		Open("menu");
		Click("Canvas/Gamemode/Menu1");
		Click(Levels + "1");
		// Engine.Click is called directly so that no second passes before the loading screen is
		// checked; the game scene is expected two frames later.
		Engine.Click(Stages + "1");
		Assert.True(Shown("Canvas/Loading"));
		Assert.Equal("101", Gaminfo.mapno);
		Engine.RunFrames(2);
		Assert.Equal("game", Engine.sceneName);
	}

	[Fact]
	public void BackAndEscapeStepStageLevelMenuThenExitDialog() {
		bool quit = false;
		Application.quitting += () => quit = true;
		Open("menu");
		Click("Canvas/Gamemode/Menu2");
		Click(Levels + "0");
		// Escape steps back one screen, from the stage grid to the level list.
		Escape();
		Assert.True(Shown("Canvas/LevelSelect"));
		Assert.False(Shown("Canvas/StageSelect"));
		Click("Canvas/LevelSelect/Back");
		Assert.True(Shown("Canvas/Gamemode"));
		Assert.False(Shown("Canvas/ExitDlg"));

		Escape();
		Assert.True(Shown("Canvas/ExitDlg/winKo"));
		Click("Canvas/ExitDlg/winKo/No");
		Assert.False(Shown("Canvas/ExitDlg"));
		// A second escape while the dialog is open closes it again.
		Escape();
		Escape();
		Assert.False(Shown("Canvas/ExitDlg"));
		Escape();
		Click("Canvas/ExitDlg/winKo/Yes");
		Assert.True(quit);
	}

	[Fact]
	public void SettingsAreSavedAndTheMenuRelabelledOnClose() {
		PlayerPrefs.SetInt("sound", 1);
		PlayerPrefs.SetInt("lang", 1);
		Open("title");
		Engine.Load("menu");
		Click("Canvas/Gamemode/Setting");
		Click("Canvas/Setting/Sound");
		Assert.Equal(0, PlayerPrefs.GetInt("sound"));
		Click("Canvas/Setting/Lang");
		// Both settings are saved as soon as they are clicked, but the menu labels switch language
		// only when the window closes.
		Assert.Equal(0, PlayerPrefs.GetInt("lang"));
		Assert.True(Shown("Canvas/Gamemode/Menu1/Text"));
		Click("Canvas/Setting/Close");
		Assert.False(Shown("Canvas/Setting"));
		Assert.Equal("심플 미로", Text("Canvas/Gamemode/Menu1/TextKo"));
		Assert.False(Shown("Canvas/Gamemode/Menu1/Text"));
	}

	[Fact]
	public void HelpShowsTheChosenTopicInTheChosenLanguage() {
		Open("menu");
		Click("Canvas/Gamemode/Help");
		Assert.False(Shown("Canvas/Gamemode"));
		Assert.True(Shown("Canvas/Helpselect/Menu3/TextKo"));
		// Menu3 opens topic 2: only its Korean text and its image are shown, matching the Korean
		// labels the menu was showing.
		Click("Canvas/Helpselect/Menu3");
		Assert.True(Shown("Canvas/Help/win/Desc/TextKo2"));
		Assert.True(Shown("Canvas/Help/win/Image2"));
		Assert.False(Shown("Canvas/Help/win/Desc/TextKo1"));
		Assert.False(Shown("Canvas/Help/win/Desc/Text2"));
		Assert.False(Shown("Canvas/Help/win/Image1"));
		Click("Canvas/Help/Close");
		Assert.False(Shown("Canvas/Help"));
		Click("Canvas/Helpselect/Back");
		Assert.True(Shown("Canvas/Gamemode"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void RemoveAdsFailsUnpaidAndOnlyAPaidAnswerRemovesThem() {
		Gaminfo.lang = 1;
		Open("menu");
		Click("Canvas/Gamemode/RemoveAds");
		// With no store answer the purchase fails: asdfgh stays 0 and no key is saved.
		Assert.Equal("Payment fail", Text("Canvas/Popup/win/Msg"));
		Assert.Equal(0, Gaminfo.asdfgh);
		Assert.False(PlayerPrefs.HasKey("asdfgh"));
		Click("Canvas/Popup/Close");
		Assert.False(Shown("Canvas/Popup"));

		Restart();
		Gaminfo.lang = 1;
		Open("menu");
		// The store's success answer is sent straight to Gamemode as the message CBBuyItemResult
		// with the item id.
		GameObject.Find("Gamemode").SendMessage("CBBuyItemResult", "maze_item01");
		Engine.RunSeconds(1);
		Assert.Equal("Payment success", Text("Canvas/Popup/win/Msg"));
		Assert.Equal(1, PlayerPrefs.GetInt("asdfgh"));
		// On reopening, the menu hides the remove-ads button because the saved flag is 1.
		Open("menu");
		Assert.False(Shown("Canvas/Gamemode/RemoveAds"));
	}

	[Fact]
	public void ListFromAGameReturnsToTheStageGrid() {
		// levelselect picks the level whose stage grid the List button returns to, here level 0,
		// titled Level 01.
		Gaminfo.levelselect = 0;
		StartGame(0, 1);
		Click("Canvas/GameUI/BottomMenu/Pause");
		Click("Canvas/GameUI/PauseMenu/List");
		Assert.Equal("menu", Engine.sceneName);
		Assert.False(Shown("Canvas/Gamemode"));
		Assert.True(Shown("Canvas/StageSelect"));
		Assert.Equal("Level 01", Text("Canvas/StageSelect/Title/Text"));
	}
}
