/*
 * Drives the in-game HUD. Start fills the level, stage and mode labels from Gaminfo and hides
 * stars beyond the saved best. It also sets up the sound, arrow and bomb widgets and requests an
 * interstitial ad. Update runs the clock until Gameover, which scores stars from elapsed time,
 * stores the best stars and time in PlayerPrefs and opens the result window. After that, Update
 * shows the ad once it has loaded. The navigation methods show Loading before loading a scene, and
 * ball and tutorial input is forwarded by SendMessage to aBall, aBall2 and Hand.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class GameUI : MonoBehaviour
{
    public GameObject[] star;
    public GameObject result;
    public GameObject bombMenu;
    public GameObject aBall;
    public GameObject pauseMenu;
    public GameObject Loading;
    public GameObject Hand;
    public GameObject aBall2;

    private Text txtTime;
	private float startTime;
	/// <summary>
	/// Once true, the clock and Escape handling stop and Update starts polling for the ad.
	/// </summary>
	private bool isGameover;
	/// <summary>
	/// Guards the ad so it is shown at most once per game.
	/// </summary>
	private bool isAdShow;
	private bool isTutorial;
	/// <summary>
	/// Step last passed to SetTutorial; useBomb reads it while the tutorial runs.
	/// </summary>
	private string mStep;

    private AsyncOperation m_Async;
    private InterstitialAd mInterstitial;

    // Use this for initialization
    void Start()
    {
        GameObject obj = gameObject.transform.Find("TopMenu/Level1").gameObject;
		Text txt = obj.GetComponent<Text>();
        // Indices are zero-based, so levelselect 0 is shown as "Level01".
        txt.text = string.Format("Level{0:D02}", Gaminfo.levelselect+1);

        obj = gameObject.transform.Find("TopMenu/Level2").gameObject;
        txt = obj.GetComponent<Text>();
        txt.text = string.Format("{0:D02}", Gaminfo.stageselect + 1);

        obj = gameObject.transform.Find("TopMenu/Time2").gameObject;
        txtTime = obj.GetComponent<Text>();

        // 게임모드 문자열 설정 : 상단 메뉴의 Level부분 좌측에 해당 게임모드의 문자열을 표시한다.
        obj = gameObject.transform.Find("TopMenu/Header/Text").gameObject;
        txt = obj.GetComponent<Text>();
        // Values outside 0 to 5 leave the header text as it is in the scene.
        if ( Gaminfo.gamemode == 0 )
        {
            txt.text = "Simple Maze";
        }
        else if (Gaminfo.gamemode == 1)
        {
            txt.text = "Bomb Maze";
        }
        else if (Gaminfo.gamemode == 2)
        {
            txt.text = "Dual Maze";
        }
        else if (Gaminfo.gamemode == 3)
        {
            txt.text = "Classic Maze";
        }
        else if (Gaminfo.gamemode == 4)
        {
            txt.text = "Moving Maze";
        }
        else if (Gaminfo.gamemode == 5)
        {
            txt.text = "Trail Maze";
        }
        
		startTime = Time.time;

        //star performance initialize
        string key = string.Format("{0}_{1}", Gaminfo.gamemode, System.Convert.ToInt32(Gaminfo.mapno));
        int p = 0;
        if (PlayerPrefs.HasKey(key)) { p = PlayerPrefs.GetInt(key); } else { p = 0; }
        // Hides 3 - p stars from the end: p = 1 hides star[2] and star[1], and no record (p = 0)
        // hides all three.
        for( int i = 0; i < 3-p; i++ ) { star[2-i].SetActive(false); }

        result.SetActive(false);

        if (Gaminfo.gamemode==1) { bombMenu.SetActive(true); }
        if (Gaminfo.sound == 0) 
        { 
            obj = gameObject.transform.Find("BottomMenu/Sound/Icon").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("BottomMenu/Sound/Icon2").gameObject;
            obj.SetActive(true);
        }

		isGameover = false;
		isAdShow = false;

		// Only the first stage of the first level counts as the tutorial.
		if ( Gaminfo.levelselect == 0 && Gaminfo.stageselect == 0 ) { isTutorial = true; } else { isTutorial = false; }

        if( Gaminfo.isDirButtonOn )
        {
            obj = gameObject.transform.Find("ArrowBtn").gameObject;
            obj.SetActive(true);
            if (Gaminfo.gamemode == 2)
            {
                obj = gameObject.transform.Find("ArrowBtn2").gameObject;
                obj.SetActive(true);
            }
            obj = gameObject.transform.Find("BottomMenu/Dir").gameObject;
            Button button = obj.GetComponent<Button>();
            ColorBlock colorblock = button.colors;
            // Grey marks the direction toggle as on; DirOnOff sets white when turning it off.
            colorblock.normalColor = new Color( 0.5f, 0.5f, 0.5f);
            button.colors = colorblock;
        }

        RequestInterstitial();
    }
    
    // Update is called once per frame
    void Update()
    {
        if ( isGameover == false )
        {
            float elapsedTime = Time.time - startTime;
            // Minutes and seconds from elapsed time, e.g. 125.7 s shows "02:05".
            txtTime.text = string.Format("{0:D02}:{1:D02}", (int)(elapsedTime / 60), (int)(elapsedTime % 60));

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                pauseOnOff();
            }
        }
		else
		{
			// Runs every frame after Gameover until the ad reports loaded, then isAdShow stops
			// repeats.
			if ( isAdShow == false && isInterLoaded() )
			{
				ShowInterstitial();
				isAdShow = true;
			}
		}

    }
    public void RequestInterstitial()
    {
        // When Gaminfo.asdfgh is above zero no ad object is created; ShowInterstitial and
        // isInterLoaded check the same flag so mInterstitial is not touched.
        if (Gaminfo.asdfgh > 0) return;

        string adUnitId = "YOUR_AD_UNIT_ID";
        mInterstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        mInterstitial.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        if (Gaminfo.asdfgh > 0) return;

        Debug.Log("showIntertitial: " + mInterstitial.IsLoaded());
        mInterstitial.Show();
    }

    public bool isInterLoaded()
    {
        if (Gaminfo.asdfgh > 0) return false;

        return mInterstitial.IsLoaded();
    }

    public void goHome()
    {
        // The Loading overlay stays up while the async load runs; the new scene replaces it.
        this.Loading.SetActive(true);
        StartCoroutine(LoadMenuScene());
    }

    IEnumerator LoadMenuScene()
    {
        m_Async = SceneManager.LoadSceneAsync("menu");
        yield return m_Async;
    }

    public void restartGame()
    {
        this.Loading.SetActive(true);
        StartCoroutine(LoadGameScene());
    }

    IEnumerator LoadGameScene()
    {
        m_Async = SceneManager.LoadSceneAsync("game");
        yield return m_Async;
    }

	public void goNext()
	{
        Gaminfo.stageselect++;
        // Rolls over to the next level when the stage index reaches that level's count, e.g. mode
        // 1 level 0 has 70 stages, so stage 70 becomes level 1 stage 0.
        if (Gaminfo.stageselect >= Gaminfo.stageCount[Gaminfo.gamemode][Gaminfo.levelselect])
        {
            Gaminfo.levelselect++;
            Gaminfo.stageselect = 0;
            // After the last level of the mode, returns to the menu instead of loading a map.
            if (Gaminfo.levelselect >= Gaminfo.stageCount[Gaminfo.gamemode].Length)
            {
                Gaminfo.levelselect = 0;
            	SceneManager.LoadScene("menu");
            	return;
            }
        }
        Debug.Log("levelselect=" + Gaminfo.levelselect);
		int level = 0;
        // Sums the stage counts of earlier levels: mode 0, level 2, stage 5 gives 100 + 100 + 5,
        // so mapno "205".
        for (int i = 0; i < Gaminfo.levelselect && i < Gaminfo.stageCount[Gaminfo.gamemode][Gaminfo.levelselect-1]; i++)
        {
            level += Gaminfo.stageCount[Gaminfo.gamemode][i];
        }
        Gaminfo.mapno = string.Format("{0}", level + Gaminfo.stageselect );
        Debug.Log("mapno=" + Gaminfo.mapno);
        // Reloads the current scene so Start reads the new Gaminfo values.
        Application.LoadLevel(Application.loadedLevel);
	}

    public void soundOnOff()
    {
        if (Gaminfo.sound == 1)
        {
            Gaminfo.sound = 0;
            GameObject obj = gameObject.transform.Find("BottomMenu/Sound/Icon").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("BottomMenu/Sound/Icon2").gameObject;
            obj.SetActive(true);
        }
        else
        {
            Gaminfo.sound = 1;
            GameObject obj = gameObject.transform.Find("BottomMenu/Sound/Icon2").gameObject;
            obj.SetActive(false); 
            obj = gameObject.transform.Find("BottomMenu/Sound/Icon").gameObject;
            obj.SetActive(true);
        }
    }

    public void pauseOnOff()
    {
        pauseMenu.SetActive(true);
    }


    public void Gameover()
    {
		int starCount = 0;
        SoundManager.instance.PlaySound(4);
        // Unlocks the next map only when the map just cleared is the highest open one and the
        // mode's maxLevel isn't reached; the saved "mode" key is what Gamemode.modeSelect reads
        // back.
        if (Gaminfo.openlevel[Gaminfo.gamemode] == System.Convert.ToInt32(Gaminfo.mapno) && Gaminfo.openlevel[Gaminfo.gamemode] < Gaminfo.maxLevel[Gaminfo.gamemode] )
        {
            Gaminfo.openlevel[Gaminfo.gamemode]++;
            PlayerPrefs.SetInt("mode"+Gaminfo.gamemode, Gaminfo.openlevel[Gaminfo.gamemode]);
        }
        float elapsedTime =Time.time - startTime;
        // Star thresholds scale with map size: mapsize 10 gives 100 s, so up to 100 s earns 3
        // stars, up to 200 s earns 2, and more earns 1.
        float gold = Gaminfo.mapsize * 10;
			
		if(elapsedTime <= gold)
		{
			starCount = 3;
		}
		else if(elapsedTime > gold && elapsedTime <= gold * 2)
		{
			starCount = 2;
		}
		else
		{
			starCount = 1 ;
		    }

        string key = string.Format("{0}_{1}", Gaminfo.gamemode, System.Convert.ToInt32(Gaminfo.mapno));
		// Keeps the best star count; a worse run never lowers it.
		if ( PlayerPrefs.HasKey(key) )
        {
            if (PlayerPrefs.GetInt(key) < starCount) { PlayerPrefs.SetInt(key, starCount); }
        }
        else
        {
            PlayerPrefs.SetInt(key, starCount);
        }

        key = string.Format("T_{0}_{1}", Gaminfo.gamemode, System.Convert.ToInt32(Gaminfo.mapno));
        float recordT = 0;
        if ( PlayerPrefs.HasKey(key) )
        {
            // Lower time is better, and recordT ends up holding the best time, old or new.
            if (PlayerPrefs.GetFloat(key) > elapsedTime) { PlayerPrefs.SetFloat(key, elapsedTime); recordT = elapsedTime; } else { recordT = PlayerPrefs.GetFloat(key); }
        }
        else
        {
            recordT = elapsedTime;
            PlayerPrefs.SetFloat(key, elapsedTime);
        }
		result.SetActive(true);
        // Star2 is always shown, so the window displays at least one star.
        GameObject obj = result.transform.Find("window/Star2").gameObject;
        obj.SetActive(true);
        obj = result.transform.Find("window/Star1").gameObject;
		if( starCount < 2 ) { obj.SetActive(false); } else { obj.SetActive(true); }
        obj = result.transform.Find("window/Star3").gameObject;
		if( starCount < 3 ) { obj.SetActive(false); } else { obj.SetActive(true); }

        obj = result.transform.Find("window/TextBest").gameObject;
        Text txtR = obj.GetComponent<Text>();
        txtR.text = string.Format("{0:D02}:{1:D02}", (int)(recordT / 60), (int)(recordT % 60));
        obj = result.transform.Find("window/TextRecord").gameObject;
        txtR = obj.GetComponent<Text>();
        txtR.text = string.Format("{0:D02}:{1:D02}", (int)(elapsedTime / 60), (int)(elapsedTime % 60));

        if (Gaminfo.isDirButtonOn)
        {
            obj = gameObject.transform.Find("ArrowBtn").gameObject;
            obj.SetActive(false);
            if (Gaminfo.gamemode == 2)
            {
                obj = gameObject.transform.Find("ArrowBtn2").gameObject;
                obj.SetActive(false);
            }
        }
		
		// Set last so Update stops the clock only after results are written.
		isGameover = true;
    }


    public void UpdateBombCount()
    {
        GameObject obj = gameObject.transform.Find("BombMenu/Bomb1/Text").gameObject;
        Text txt = obj.GetComponent<Text>();
        txt.text = string.Format("{0}", Gaminfo.bombCount );

        obj = gameObject.transform.Find("BombMenu/Bomb2/Text").gameObject;
        txt = obj.GetComponent<Text>();
        txt.text = string.Format("{0}", Gaminfo.bomb2Count );

        obj = gameObject.transform.Find("BombMenu/Bomb3/Text").gameObject;
        txt = obj.GetComponent<Text>();
        txt.text = string.Format("{0}", Gaminfo.bomb3Count );

    }

    public void useBomb(int type)
    {
        // During the tutorial, bombs work only at step "3".
        if (isTutorial && mStep.Equals("3") == false ) return;

        // Counts are checked here but not decremented; the ball's FireEffOn receives the type as a
        // string.
        if (type == 1 && Gaminfo.bombCount > 0)
        {
            aBall.SendMessage("FireEffOn", "1");
        }
        else if (type == 2 && Gaminfo.bomb2Count > 0)
        {
            aBall.SendMessage("FireEffOn", "2");
        }
        else if (type == 3 && Gaminfo.bomb3Count > 0)
        {
            aBall.SendMessage("FireEffOn", "3");
        }

        // In the tutorial, any bomb press at step 3 moves on to step 4, even if that bomb count is
        // zero.
        if ( isTutorial == true )
        {
            aBall.SendMessage("TutorialSetup");
            SetTutorial("4");
        }
    }

    public void SetTutorial( string step )
    {
        // Hand receives the same step string through its SetHand method.
        mStep = step;
        Hand.SetActive(true);
        Hand.SendMessage("SetHand", step );
    }

    public void HideTutorial()
    {
        Hand.SetActive(false);
    }

    public void MoveBall( string dir )
    { 
        // The string is passed unchanged to the ball's MoveBall method.
        aBall.SendMessage("MoveBall",dir);
    }

    public void MoveBall2(string dir)
    {
        aBall2.SendMessage("MoveBall", dir);
    }

    public void DirOnOff()
    {
        // Flips the global flag, which persists across scene reloads and is read again by Start.
        if (Gaminfo.isDirButtonOn)
        {
            Gaminfo.isDirButtonOn = false;
            GameObject obj = gameObject.transform.Find("ArrowBtn").gameObject;
            obj.SetActive(false);
            if (Gaminfo.gamemode == 2)
            {
                obj = gameObject.transform.Find("ArrowBtn2").gameObject;
                obj.SetActive(false);
            }

            obj = gameObject.transform.Find("BottomMenu/Dir").gameObject;
            Button butt = obj.GetComponent<Button>();
            ColorBlock cb = butt.colors;
            cb.normalColor = new Color( 1, 1, 1);
            butt.colors = cb;
        }
        else
        {
            Gaminfo.isDirButtonOn = true;
            GameObject obj = gameObject.transform.Find("ArrowBtn").gameObject;
            obj.SetActive(true);
            if (Gaminfo.gamemode == 2)
            {
                obj = gameObject.transform.Find("ArrowBtn2").gameObject;
                obj.SetActive(true);
            }
            obj = gameObject.transform.Find("BottomMenu/Dir").gameObject;
            Button butt = obj.GetComponent<Button>();
            ColorBlock cb = butt.colors;
            cb.normalColor = new Color(0.5f, 0.5f, 0.5f );
            butt.colors = cb;
        }
    }

    public void GoToList()
    {
        // Gamemode.Start consumes this flag to open the stage list directly instead of the mode
        // menu.
        Gaminfo.gostage = true;
        this.Loading.SetActive(true);
        StartCoroutine(LoadMenuScene());
    }
}
