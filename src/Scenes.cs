/*
 * Builds the title, menu and game scenes by creating GameObjects in hierarchy order, adding the
 * game's behaviours and then assigning the fields and button listeners those behaviours read. Each
 * builder first adds a SoundManager. It then makes a root Canvas and puts the UI below it through
 * the Ui, Label, Button and Pair helpers. Objects the game copies while it runs, such as list
 * rows, map pieces and the trail ball, come from Prefab, which marks them as assets so they stay
 * out of the scene until copied. Names and nesting matter: the host's click and show commands
 * reach every object by its path from a root.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The scenes "title", "menu" and "game", built in code in place of Unity's scene files: every
/// object the scripts look up, every inspector field and every button wired to its method.
/// Art is blank; labels hold short plain words.
/// </summary>
public static class Scenes {
	/// <summary>
	/// The four arrays run in the same order, so index i names, translates and explains one mode.
	/// This order matches Gaminfo.gamemode as GameMap reads it: 2 is the two-ball maze, 4 the
	/// moving wall and 5 the trail.
	/// </summary>
	static readonly string[] modes = { "Simple Maze", "Bomb Maze", "Dual Maze", "Classic Maze", "Moving Maze", "Trail Maze" };
	static readonly string[] modesKo = { "심플 미로", "폭탄 미로", "듀얼 미로", "클래식 미로", "무빙 미로", "트레일 미로" };
	static readonly string[] helps = {
		"Swipe to roll the ball until a wall stops it. Collect every diamond.",
		"Pick up bombs on the way. Use one, then roll: the ball breaks as many walls as its number.",
		"Two balls, each with its own diamonds; they block each other. Start a swipe on the ball to move.",
		"The ball stops at the first opening on either side.",
		"Tap the moving wall to turn it a quarter; the ball stops at it. Start a swipe on the ball.",
		"The ball pulls its trail behind it and cannot cross it."
	};
	static readonly string[] helpsKo = {
		"공을 밀어 벽에 닿을 때까지 굴리세요. 다이아몬드를 모두 모으세요.",
		"가는 길에 폭탄을 주우세요. 폭탄을 쓰고 굴리면 그 숫자만큼 벽을 부숩니다.",
		"공이 두 개이고 각자 자기 다이아몬드를 모으며 서로를 막습니다. 움직일 공에서 밀기 시작하세요.",
		"공은 옆으로 처음 열린 곳에서 멈춥니다.",
		"움직이는 벽을 눌러 90도 돌리세요. 공은 벽에서 멈춥니다. 공에서 밀기 시작하세요.",
		"공은 꼬리를 끌고 다니며 꼬리를 지나갈 수 없습니다."
	};

	/// <summary>
	/// Builds Title's objects and then wires them into the Title behaviour.
	/// </summary>
	public static void Title() {
		AddSoundManager();
		// AdMgr comes first, so its Start requests the banner before Title starts waiting for it.
		GameObject adMgr = new GameObject("AdMgr", typeof(AdManager));
		// A root object with a null parent. Engine.Path and Show start from roots like this one.
		Transform canvas = Ui("Canvas", null).transform;
		GameObject title = Ui("Title", canvas);
		Title t = title.AddComponent<Title>();
		Label("title", title.transform, "Maze");
		Label("titleKo", title.transform, "미로");
		t.logo = Label("logo", title.transform, "Logo");
		t.loading = Ui("loading", title.transform);
		t.loading.AddComponent<Loading>();
		// The touch prompt and both sign-in buttons are built inactive, so they are hidden when
		// the scene opens.
		t.touch = Label("touch", title.transform, "Touch to start", false);
		t.GoogleLogin = Button("GoogleLogin", title.transform, t.GoogleSignIn, "Sign in with Google", false);
		t.GuestLogin = Button("GuestLogin", title.transform, t.GuestSignIn, "Play as guest", false);
		t.particle = Ui("particle", title.transform).AddComponent<ParticleSystem>();
		t.Ball = Ui("Ball", title.transform, false);
		// The Title behaviour gets the ad object made before the canvas, not a new one.
		t.AdMgr = adMgr;
	}

	/// <summary>
	/// Every panel except Gamemode is built inactive, so only the mode menu shows after the load.
	/// </summary>
	public static void Menu() {
		AddSoundManager();
		Transform canvas = Ui("Canvas", null).transform;
		GameObject mode = Ui("Gamemode", canvas);
		Gamemode gm = mode.AddComponent<Gamemode>();
		GameObject level = Ui("LevelSelect", canvas, false);
		Levelselect ls = level.AddComponent<Levelselect>();
		GameObject stage = Ui("StageSelect", canvas, false);
		StageSelect ss = stage.AddComponent<StageSelect>();
		GameObject helpselect = Ui("Helpselect", canvas, false);
		Helpselect hs = helpselect.AddComponent<Helpselect>();
		GameObject help = Ui("Help", canvas, false);
		Help hp = help.AddComponent<Help>();
		GameObject setting = Ui("Setting", canvas, false);
		Setting st = setting.AddComponent<Setting>();
		GameObject exit = Ui("ExitDlg", canvas, false);
		ExitDlg ed = exit.AddComponent<ExitDlg>();
		GameObject popup = Ui("Popup", canvas, false);
		Popup pp = popup.AddComponent<Popup>();
		GameObject loading = Ui("Loading", canvas, false);
		loading.AddComponent<Loading>();

		// Gamemode holds the sibling panels directly, so it can switch them on and off without
		// looking them up.
		gm.SettingWin = setting;
		gm.Levelselect = level;
		gm.Stageselect = stage;
		gm.ExitDlg = exit;
		gm.Popup = popup;
		gm.Helpselect = helpselect;
		Pair(Ui("Title", mode.transform), "Maze", "미로");
		// Each lambda captures its own copy of no. Capturing i would give every button the value i
		// holds after the loop, 6. With no, Menu1 calls modeSelect(1) and Menu6 calls
		// modeSelect(6).
		for (int i = 0; i < 6; i++) {
			int no = i + 1;
			Pair(Button("Menu" + no, mode.transform, () => gm.modeSelect(no)), modes[i], modesKo[i]);
		}
		Pair(Button("Setting", mode.transform, gm.goSetting), "Settings", "설정");
		Pair(Button("Help", mode.transform, gm.goHelp), "Help", "도움말");
		Pair(Button("RemoveAds", mode.transform, gm.buyRemoveAd), "Remove ads", "광고 제거");

		ls.Gamemode = mode;
		ls.Stageselect = stage;
		Label("Title", level.transform, "Select a level");
		// The level list fills the panel, which sits under LevelSelect/ScrollView.
		ls.panel = Ui("panel", Ui("ScrollView", level.transform).transform);
		// A template row with Text, Progress and lock children. Its EventTrigger is what lets
		// Engine.Click press a copied row through PointerClick entries.
		GameObject row = Prefab("LevelRow", typeof(RectTransform), typeof(EventTrigger));
		Label("Text", row.transform, "");
		Label("Progress", row.transform, "");
		Ui("lock", row.transform);
		ls.pbMenu = row.transform;
		Button("Back", level.transform, ls.BackToMenu, "Back");

		ss.LevelSelect = level;
		ss.Title = Ui("Title", stage.transform);
		Label("Text", ss.Title.transform, "");
		// Unlike the level list, this ScrollView gets a ScrollRect.
		GameObject scroll = Ui("ScrollView", stage.transform);
		scroll.AddComponent<ScrollRect>();
		ss.panel = Ui("panel", scroll.transform);
		ss.Loading = loading;
		// Cleared rows carry a Text and three stars, and Unlocked rows only a Text. Locked has no
		// EventTrigger, so a click on it prints that it does not respond.
		GameObject cleared = Prefab("Cleared", typeof(RectTransform), typeof(EventTrigger));
		Label("Text", cleared.transform, "");
		for (int i = 1; i <= 3; i++) {
			Ui("Star" + i, cleared.transform);
		}
		GameObject unlocked = Prefab("Unlocked", typeof(RectTransform), typeof(EventTrigger));
		Label("Text", unlocked.transform, "");
		ss.pfCleared = cleared.transform;
		ss.pfUnlocked = unlocked.transform;
		ss.pfLocked = Prefab("Locked", typeof(RectTransform)).transform;
		Button("Back", stage.transform, ss.BackToLevel, "Back");

		hs.Gamemode = mode;
		hs.Help = help;
		Pair(Ui("Title", helpselect.transform), "Help", "도움말");
		// The help list passes the 0-based index as a string, so Menu1 calls goHelp("0"). The mode
		// menu passes the 1-based number instead.
		for (int i = 0; i < 6; i++) {
			string no = i.ToString();
			Pair(Button("Menu" + (i + 1), helpselect.transform, () => hs.goHelp(no)), modes[i], modesKo[i]);
		}
		Button("Back", helpselect.transform, hs.BackToMenu, "Back");

		hp.win = Ui("win", help.transform);
		Pair(Ui("Title", hp.win.transform), "How to play", "게임 방법");
		Transform desc = Ui("Desc", hp.win.transform).transform;
		// Text, TextKo and Image children are numbered 0 to 5 to match the help arrays. The images
		// sit under win, not under Desc.
		for (int i = 0; i < 6; i++) {
			Label("Text" + i, desc, helps[i]);
			Label("TextKo" + i, desc, helpsKo[i]);
			Ui("Image" + i, hp.win.transform);
		}
		Button("Close", help.transform, hp.CloseWin, "Close");

		st.gamemode = mode;
		// The listener ignores the slider's new value and calls ChangeSound with no argument. The
		// language slider below works the same way.
		st.soundSlider = Ui("Sound", setting.transform).AddComponent<Slider>();
		st.soundSlider.onValueChanged.AddListener((v) => st.ChangeSound());
		Label("Text", st.soundSlider.transform, "Sound");
		st.langSlider = Ui("Lang", setting.transform).AddComponent<Slider>();
		st.langSlider.onValueChanged.AddListener((v) => st.ChangeLang());
		Label("Text", st.langSlider.transform, "한국어 / English");
		Button("Close", setting.transform, st.CloseSetting, "Close");

		// The English and Korean dialogs each have their own Yes and No buttons, wired to the same
		// two methods.
		ed.win = Ui("win", exit.transform);
		Label("Msg", ed.win.transform, "Quit the game?");
		Button("Yes", ed.win.transform, ed.YesBtnClick, "Yes");
		Button("No", ed.win.transform, ed.NoBtnClick, "No");
		ed.winKo = Ui("winKo", exit.transform);
		Label("Msg", ed.winKo.transform, "게임을 종료할까요?");
		Button("Yes", ed.winKo.transform, ed.YesBtnClick, "예");
		Button("No", ed.winKo.transform, ed.NoBtnClick, "아니오");

		pp.win = Ui("win", popup.transform);
		Label("Msg", pp.win.transform, "");
		pp.winKo = Ui("winKo", popup.transform);
		Label("Msg", pp.winKo.transform, "");
		// Popup's Close sits on the popup root, outside both windows, and is handled by Gamemode,
		// not Popup.
		Button("Close", popup.transform, gm.ClosePopup, "Close");
	}

	/// <summary>
	/// Builds the game UI and then the GameMap with the pieces it instantiates.
	/// </summary>
	public static void Game() {
		AddSoundManager();
		Transform canvas = Ui("Canvas", null).transform;
		GameObject ui = Ui("GameUI", canvas);
		GameUI g = ui.AddComponent<GameUI>();
		Transform top = Ui("TopMenu", ui.transform).transform;
		Label("Text", Ui("Header", top).transform, "");
		Label("Level1", top, "");
		Label("Level2", top, "");
		Label("Time2", top, "");
		g.star = new GameObject[] { Ui("Star1", top), Ui("Star2", top), Ui("Star3", top) };

		Transform bottom = Ui("BottomMenu", ui.transform).transform;
		// The sound button has no caption. Its Icon and the inactive Icon2 are the two pictures it
		// switches between.
		Transform sound = Button("Sound", bottom, g.soundOnOff).transform;
		Ui("Icon", sound);
		Ui("Icon2", sound, false);
		Button("Dir", bottom, g.DirOnOff, "Arrows");
		Button("Pause", bottom, g.pauseOnOff, "Pause");

		g.bombMenu = Ui("BombMenu", ui.transform, false);
		// type is copied per iteration, so Bomb1 calls useBomb(1) and Bomb3 calls useBomb(3). Each
		// count label starts at "0".
		for (int i = 1; i <= 3; i++) {
			int type = i;
			Label("Text", Button("Bomb" + i, g.bombMenu.transform, () => g.useBomb(type)).transform, "0");
		}
		// One arrow set for each ball, both built inactive.
		Arrows("ArrowBtn", ui.transform, g.MoveBall);
		Arrows("ArrowBtn2", ui.transform, g.MoveBall2);

		g.result = Ui("Result", ui.transform, false);
		Transform window = Ui("window", g.result.transform).transform;
		for (int i = 1; i <= 3; i++) {
			Ui("Star" + i, window);
		}
		Label("TextBest", window, "");
		Label("TextRecord", window, "");
		Button("Next", g.result.transform, g.goNext, "Next");
		Button("Retry", g.result.transform, g.restartGame, "Retry");
		Button("Home", g.result.transform, g.goHome, "Home");
		Button("List", g.result.transform, g.GoToList, "List");

		g.pauseMenu = Ui("PauseMenu", ui.transform, false);
		// Resume hides the pause menu directly instead of calling a GameUI method.
		Button("Resume", g.pauseMenu.transform, () => g.pauseMenu.SetActive(false), "Resume");
		Button("Home", g.pauseMenu.transform, g.goHome, "Home");
		Button("Retry", g.pauseMenu.transform, g.restartGame, "Retry");
		Button("List", g.pauseMenu.transform, g.GoToList, "List");

		g.Loading = Ui("Loading", ui.transform, false);
		g.Loading.AddComponent<Loading>();
		g.Hand = Ui("Hand", ui.transform, false);
		g.Hand.AddComponent<Hand>();
		g.aBall = Ball("Ball", ui, true);
		// Ball2 stays inactive until GameMap turns it on in gamemode 2.
		g.aBall2 = Ball("Ball2", ui, false);

		// Fields are set after AddComponent. This works because nothing wakes during the build,
		// and GameMap's Start, which reads them, runs on the first frame.
		GameMap map = new GameObject("GameMap").AddComponent<GameMap>();
		map.ball = g.aBall;
		map.ball2 = g.aBall2;
		// Walls, borders and the moving wall are solid colliders. Goals and bombs are triggers the
		// ball rolls through. Each tag equals its name, so GameMap's check for the "MovingWall"
		// tag finds the copied wall.
		map.wall = Piece("Wall", false, typeof(BoxCollider));
		map.border = Piece("Border", false, typeof(BoxCollider));
		map.movingWall = Piece("MovingWall", false, typeof(BoxCollider));
		map.goal = Piece("Goal", true, typeof(BoxCollider), typeof(Renderer), typeof(Diamond));
		map.goal2 = Piece("Goal2", true, typeof(BoxCollider), typeof(Renderer), typeof(Diamond));
		map.bomb = Piece("Bomb", true, typeof(BoxCollider), typeof(Renderer));
		map.bomb2 = Piece("Bomb2", true, typeof(BoxCollider), typeof(Renderer));
		map.bomb3 = Piece("Bomb3", true, typeof(BoxCollider), typeof(Renderer));
		// The trail ball is made with Prefab, not Piece, because Piece needs a BoxCollider to set
		// and the trail ball has a SphereCollider. It also gets no tag.
		map.trail = Prefab("Trail", typeof(Rigidbody), typeof(SphereCollider), typeof(TrailBall));
	}

	/// <summary>
	/// Every scene builds its own SoundManager. Loading a scene destroys the old root objects
	/// unless they are kept.
	/// </summary>
	static void AddSoundManager() {
		SoundManager sm = new GameObject("SoundManager").AddComponent<SoundManager>();
		// Eleven clips, named efx0 to efx10.
		sm.efxSounds = new AudioClip[11];
		for (int i = 0; i < sm.efxSounds.Length; i++) {
			sm.efxSounds[i] = new AudioClip("efx" + i);
		}
		sm.efxSource = sm.gameObject.AddComponent<AudioSource>();
	}

	static GameObject Ball(string name, GameObject ui, bool active) {
		GameObject ball = new GameObject(name, typeof(Rigidbody), typeof(SphereCollider));
		Ball3d b = ball.AddComponent<Ball3d>();
		new GameObject("smoke1_alpha", typeof(ParticleSystem)).transform.SetParent(ball.transform);
		// The explosion is a separate root object, not a child of the ball, and starts inactive.
		b.ExplodEff = new GameObject(name + "Explosion");
		new GameObject("Particle System", typeof(ParticleSystem)).transform.SetParent(b.ExplodEff.transform);
		b.ExplodEff.SetActive(false);
		b.UIRoot = ui;
		b.moveForce = 230f;
		// The ball is activated or deactivated only after Ball3d and its fields are set.
		ball.SetActive(active);
		return ball;
	}

	/// <summary>
	/// Buttons Right, Up, Left and Down send "1" to "4". These match Hand's step codes: 1 right, 2
	/// up, 3 left, 4 down.
	/// </summary>
	static void Arrows(string name, Transform parent, UnityAction<string> move) {
		Transform arrows = Ui(name, parent, false).transform;
		string[] dirs = { "Right", "Up", "Left", "Down" };
		for (int i = 0; i < 4; i++) {
			string dir = (i + 1).ToString();
			Button(dirs[i], arrows, () => move(dir));
		}
	}

	// A prefab: kept out of the scene until GameMap or a list instantiates it.
	static GameObject Prefab(string name, params System.Type[] components) {
		// Engine.Prefab sets asset, which keeps the object out of the scene as the template
		// GameMap and the lists copy.
		GameObject go = new GameObject(name, components);
		Engine.Prefab(go);
		return go;
	}

	/// <summary>
	/// Every caller passes a BoxCollider among the components, since the next steps set it as a
	/// trigger or not. The tag is the name.
	/// </summary>
	static GameObject Piece(string tag, bool trigger, params System.Type[] components) {
		GameObject go = Prefab(tag, components);
		go.tag = tag;
		go.GetComponent<BoxCollider>().isTrigger = trigger;
		return go;
	}

	/// <summary>
	/// Every UI node gets a RectTransform. A null parent makes it a root, and active false hides it
	/// and everything below it.
	/// </summary>
	static GameObject Ui(string name, Transform parent, bool active = true) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent);
		go.SetActive(active);
		return go;
	}

	static GameObject Label(string name, Transform parent, string text, bool active = true) {
		GameObject go = Ui(name, parent, active);
		go.AddComponent<Text>().text = text;
		return go;
	}

	/// <summary>
	/// The caption is a child named Text, so a button's caption sits at its path plus /Text.
	/// </summary>
	static GameObject Button(string name, Transform parent, UnityAction onClick, string text = null, bool active = true) {
		GameObject go = Ui(name, parent, active);
		go.AddComponent<Button>().onClick.AddListener(onClick);
		if (text != null) {
			Label("Text", go.transform, text);
		}
		return go;
	}

	// A Text and an inactive TextKo child; the scripts switch them by Gaminfo.lang.
	static void Pair(GameObject go, string text, string textKo) {
		Label("Text", go.transform, text);
		Label("TextKo", go.transform, textKo, false);
	}
}
