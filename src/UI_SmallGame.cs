/*
 * Manages the minigame overlay: pause toggling through Time.timeScale, fail and success panels,
 * and buttons that leave or reload the scene. objMain is the shared root, and each panel shows by
 * activating it with objMain while the pause button is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

// 小游戏界面管理类
public class UI_SmallGame : Singleton<UI_SmallGame>
{
	// obj
	public GameObject objMain;
    public GameObject objPauseUI;
    public GameObject objPauseButton;
    public GameObject objFailUI;
    public GameObject objSuccessUI;

    // text
    public Text text_level;
    public Text text_life;
    public Text text_gold;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Fail()
    {
        Debug.Log("timeScale = 0 fail");
        objMain.SetActive(true);
        objPauseButton.SetActive(false);
        objFailUI.SetActive(true);
        SetBtnAnimation();
    }

    /// <summary>
    /// Displays the caller's level, lives and gold values as text.
    /// </summary>
    public void Success(int curLevel ,int curLife , int gold)
    {
        Debug.Log("timeScale = 0 success");
        objMain.SetActive(true);
        objPauseButton.SetActive(false);
        objSuccessUI.SetActive(true);
        text_level.text = curLevel.ToString();
        text_life.text = curLife.ToString();
        text_gold.text = gold.ToString();
        SetBtnAnimation();
    }

    public void OnClickPause()
    {
        // The new active state of objMain picks the branch: if it just turned on, the game pauses;
        // otherwise it resumes.
        objMain.SetActive(!objMain.activeSelf);
        Singleton<AudioManager>.Instance.PlayEffect("Level1Button");
        if (objMain.activeSelf)
        {
            Pause();
        }
        else
        {
            Continue();
        }
    }

    private void Pause()
    {
        // A timeScale of 0 freezes scaled time, so anything stepped by Time.deltaTime stops while
        // the panel is up.
        Time.timeScale = 0;
        objMain.SetActive(true);
        objPauseUI.SetActive(true);
    }

    private void Continue()
    {
        Time.timeScale = 1f;
        objMain.SetActive(false);
        objPauseUI.SetActive(false);
    }
	
	public void Return(string sceneName)
	{
        // Setting this to -1 turns off the hints in SetBtnAnimation. timeScale is global and
        // survives scene loads, so it is reset here or the next scene would start frozen.
        PlayerPrefs.SetInt("FristRunYaoWan", -1);
        Time.timeScale = 1;
        Singleton<AudioManager>.Instance.PlayEffect("Level2Button");
        SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
    }

    public void Replay()
    {
        // Reset before the reload for the same reason as in Return.
        Time.timeScale = 1;
        Singleton<AudioManager>.Instance.PlayEffect("Level2Button");
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void SetBtnAnimation()
    {
        // Runs only while FristRunYaoWan is 1. It enables the Animator on the fail panel's 返回
        // child at level 3, or on the success panel's 返回 child above level 3.
        if (PlayerPrefs.GetInt("FristRunYaoWan") == 1)
        {
            if (PlayerPrefs.GetInt("Level") == 3 && objFailUI.activeSelf)
            {

                objFailUI.transform.Find("返回").GetComponent<Animator>().enabled = true;
            }
            if (PlayerPrefs.GetInt("Level") > 3 && objSuccessUI.activeSelf)
            {
                objSuccessUI.transform.Find("返回").GetComponent<Animator>().enabled = true;
            }
        }
    }
}
