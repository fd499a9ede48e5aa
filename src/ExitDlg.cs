/*
 * Shows an exit confirmation window in Korean or another language, depending on Gaminfo.lang.
 * Escape or No closes it, and Yes quits the application.
 */
using UnityEngine;

public class ExitDlg : MonoBehaviour
{
    public GameObject win;
    public GameObject winKo;
    void Start()
    {
        if (Gaminfo.lang == 0) // ko
        {
            win.SetActive(false);
            winKo.SetActive(true);
        }
        else
        {
            winKo.SetActive(false);
            win.SetActive(true);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Sound index 7 is also what the mode menu plays when it opens this dialog.
            SoundManager.instance.PlaySound(7);
            gameObject.SetActive(false);
        }
    }

    public void YesBtnClick()
    {
        Application.Quit();

    }

    public void NoBtnClick()
    {
        gameObject.SetActive(false);
    }
}
