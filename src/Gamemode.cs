/*
 * Runs the mode-selection menu. Awake fetches the current Android activity so purchases can be
 * sent to Java. Start switches labels to their Korean variants when lang is 0 and hides RemoveAds
 * when asdfgh is above zero. If GameUI.GoToList set gostage, Start clears the flag and jumps
 * straight to stage selection. modeSelect stores the zero-based mode, loads each mode's unlock
 * progress from PlayerPrefs and opens the level selector. Purchase outcomes arrive through
 * CBBuyItemResult or CBBuyItemFail, which set asdfgh and show Popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gamemode : MonoBehaviour
{
    public GameObject SettingWin;
	public GameObject Levelselect;
	public GameObject Stageselect;
	public GameObject ExitDlg;
    public GameObject Popup;
    public GameObject Helpselect;

    private AndroidJavaObject _activity;
    void Awake()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Kept for buyRemoveAd, which calls into the activity.
        _activity = up.GetStatic<AndroidJavaObject>("currentActivity");
    }
    // Use this for initialization
    void Start()
    {
        // Start only handles lang 0 and never activates the plain Text labels, so for other values
        // the scene's own active state stays.
        if (Gaminfo.lang == 0) // ko
        {
            GameObject obj = gameObject.transform.Find("Title/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Title/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu1/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu1/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu2/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu2/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu3/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu3/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu4/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu4/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu5/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu5/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu6/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu6/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Setting/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Setting/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Help/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Help/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("RemoveAds/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("RemoveAds/TextKo").gameObject;
            obj.SetActive(true);
        }

        // A value above zero hides the purchase button; GameUI uses the same check to skip ads.
        if (Gaminfo.asdfgh > 0)
        {
            GameObject obj = gameObject.transform.Find("RemoveAds").gameObject;
            obj.SetActive(false);
        }

        // Cleared before switching so a later return to this scene shows the mode menu normally.
        if (Gaminfo.gostage)
        {
            Gaminfo.gostage = false;
            
            gameObject.SetActive(false);
            Stageselect.SetActive(true);
            // The stage selector is initialised by message; this menu is already hidden.
            Stageselect.SendMessage("InitStageSelect");
        }
    }

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
            SoundManager.instance.PlaySound(7);
			ExitDlg.SetActive(true);
		}
	}

	public void modeSelect( int mode )
    {
        SoundManager.instance.PlaySound(6);
        // Buttons pass 1-based numbers, so button 2 sets gamemode 1.
        Gaminfo.gamemode = mode - 1;
    	Debug.Log("modeselect: gamemode="+Gaminfo.gamemode);

		// Loads progress for all six modes, matching openlevel's length; a missing key is written
		// as 0 so later reads find it.
		for ( int i = 0; i < 6; i ++ )
        {
			if ( PlayerPrefs.HasKey("mode"+i) ) { Gaminfo.openlevel[i] = PlayerPrefs.GetInt("mode"+i); }
			else { Gaminfo.openlevel[i] = 0; PlayerPrefs.SetInt("mode"+i,0); }
			Debug.Log("openlevel"+i+":"+Gaminfo.openlevel[i]);
        }
            Levelselect.SetActive(true);
            Levelselect.SendMessage("InitLevelSelect");
        gameObject.SetActive(false);
    }

    public void goSetting()
    {
        SoundManager.instance.PlaySound(6);
        SettingWin.SetActive(true);
    }
    
    public void buyRemoveAd()
    {
        SoundManager.instance.PlaySound(6);

        // Calls the activity's Java method callAac with the two strings; the outcome comes back
        // through the CB methods.
        _activity.Call("callAac", "maze_item01", "com.lorvetix.mazegame" );
    }

    public void CBBuyItemResult( string result)
    {
        // Stored both in memory and in PlayerPrefs under "asdfgh"; the result string is not used.
        Gaminfo.asdfgh = 1;
        PlayerPrefs.SetInt("asdfgh", 1);

        Popup.SetActive(true);
    }

    public void CBBuyItemFail( string result )
    {
        // Failure resets only the in-memory value; PlayerPrefs is left as it was.
        Gaminfo.asdfgh = 0;
        Popup.SetActive(true);
    }

    public void ClosePopup()
    {
        Popup.SetActive(false);
    }

    public void goHelp()
    {
        SoundManager.instance.PlaySound(6);
        Helpselect.SetActive(true);
        // This menu hides itself while the help panel is open.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads Gaminfo.lang, so the caller must change lang before calling this.
    /// </summary>
    public void ChangeLang()
    {
        if (Gaminfo.lang == 0) // ko
        {
            GameObject obj = gameObject.transform.Find("Title/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Title/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu1/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu1/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu2/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu2/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu3/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu3/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu4/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu4/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu5/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu5/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu6/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu6/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Setting/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Setting/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Help/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Help/TextKo").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("RemoveAds/Text").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("RemoveAds/TextKo").gameObject;
            obj.SetActive(true);
        }
        else
        {
            // Any lang other than 0 shows the plain Text labels and hides the Korean ones.
            GameObject obj = gameObject.transform.Find("Title/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Title/Text").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu1/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu1/Text").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu2/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu2/Text").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu3/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu3/Text").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu4/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu4/Text").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu5/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu5/Text").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Menu6/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Menu6/Text").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Setting/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Setting/Text").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("Help/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("Help/Text").gameObject;
            obj.SetActive(true);

            obj = gameObject.transform.Find("RemoveAds/TextKo").gameObject;
            obj.SetActive(false);
            obj = gameObject.transform.Find("RemoveAds/Text").gameObject;
            obj.SetActive(true);
        }
    }

    public void CBHello( string str )
    {
        // Only logs the string it is given.
        Debug.Log("CBHello: "+str);
    }
}
