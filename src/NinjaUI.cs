/*
 * Runs the ninja minigame's level select, intro sequence, countdown and result panels. Start shows
 * the Chinese or English object set, wires the buttons, and applies per-level unlock states from
 * PlayerPrefs. Picking a level sets its time limit, then shows a tip panel or plays the VS
 * animation. The VS COMPLETE event starts ReadyGo, and ReadyGo's COMPLETE event builds the level
 * through NinjaManager and starts the timer. Update counts down and calls NinjaManager.SetNext at
 * zero. The public SetNextUI and SetAgainUI slide in the win or fail panel.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NinjaUI : MonoBehaviour
{
    /// <summary>
    /// Static, so they keep their value across the scene reloads this class triggers. The tips for
    /// levels 1 and 2 show once per app run.
    /// </summary>
    public static bool Tips1 = true;
    public static bool Tips2 = true;
    private bool IsChinese;
    public GameObject[] Chinese;
    public GameObject[] English;

    #region 成员变量
    [SerializeField]
    private Button[] _levelBtns;
    [SerializeField]
    private Button _againBtn;
    [SerializeField]
    private Button _exitBtn;
    [SerializeField]
    private Button _nextBtn;
    [SerializeField]
    private Button _exitBtn1;
    [SerializeField]
    private Text _timeUI;
    /// <summary>
    /// Seconds left. Replaced by the chosen level's limit before play.
    /// </summary>
    private float _time = 10f;
    /// <summary>
    /// Gates the countdown in Update. Set only when ReadyGo finishes; cleared on time-out or in
    /// SetAgainUI.
    /// </summary>
    private bool _isStart;
    /// <summary>
    /// The selected level, also read by the tips button and by SetNextUI.
    /// </summary>
    private int _index;
    [SerializeField]
    private Transform _scrollRect;
    [SerializeField]
    private Text[] tipsText;
    [SerializeField]
    private ParticleSystem _texiao;
    [SerializeField]
    private Button _tips;
    private UnityArmatureComponent _readyGoDB;
    [SerializeField]
    private UnityArmatureComponent _VsDB;
    [SerializeField]
    private GameObject _mask;
    /// <summary>
    /// Blocks repeated level starts. The first accepted click sets it false, and only the tutorial
    /// replay path sets it back.
    /// </summary>
    private bool _isOnClick = true;
    #endregion
    void Start()
    {
        IsChinese = LanguageLocalization.IsChinese;
        if (IsChinese)
        {
            // Stops one short of the last element, leaving it as the scene set it. English is
            // indexed by the same i, so it must be at least as long.
            for (int i = 0; i < Chinese.Length-1; i++)
            {
                Chinese[i].SetActive(true);
                English[i].SetActive(false);
            }
            // Element 3 of the active language set must hold the ReadyGo armature.
            _readyGoDB = Chinese[3].GetComponent<UnityArmatureComponent>();
        }
        else
        {
            for (int i = 0; i < Chinese.Length - 1; i++)
            {
                Chinese[i].SetActive(false);
                English[i].SetActive(true);
            }
            _readyGoDB= English[3].GetComponent<UnityArmatureComponent>();
        }
        // These two listeners chain the intro: VS finishing starts ReadyGo, and ReadyGo finishing
        // starts the game.
        _VsDB.AddDBEventListener(EventObject.COMPLETE, OnStartReadyGo);
        _readyGoDB.AddDBEventListener(EventObject.COMPLETE, OnStartGame);
        // Time limits by button: indices 0–2 get 10 seconds, 3–5 get 15, and 6–8 get 20.
        _levelBtns[0].onClick.AddListener(() => { OnClickCreateLevel(0,10); });
        _levelBtns[1].onClick.AddListener(() => { OnClickCreateLevel(1,10); });
        _levelBtns[2].onClick.AddListener(() => { OnClickCreateLevel(2,10); });
        _levelBtns[3].onClick.AddListener(() => { OnClickCreateLevel(3,15); });
        _levelBtns[4].onClick.AddListener(() => { OnClickCreateLevel(4,15); });
        _levelBtns[5].onClick.AddListener(() => { OnClickCreateLevel(5,15); });
        _levelBtns[6].onClick.AddListener(() => { OnClickCreateLevel(6,20); });
        _levelBtns[7].onClick.AddListener(() => { OnClickCreateLevel(7,20); });
        _levelBtns[8].onClick.AddListener(() => { OnClickCreateLevel(8,20); });
        _againBtn.onClick.AddListener(OnClickAgain);
        _exitBtn.onClick.AddListener(OnClickExit);
        _nextBtn.onClick.AddListener(OnClickNext);
        _exitBtn1.onClick.AddListener(OnClickExit);
        _tips.onClick.AddListener(()=>
        {
            _tips.transform.parent.gameObject.SetActive(false);
            Singleton<AudioManager>.Instance.PlayEffect("按钮2");
            // Level 0 builds right away with no VS intro or countdown, because only OnStartGame
            // sets _isStart. Levels 1 and 2 go through VS, and any other index does nothing here.
            switch (_index)
            {
                case 0:
                    NinjaManager.Instance.CreateLevel(_index);
                    break;
                case 1:
                    StartVS("NinjiaVsCatBomb");
                    break;
                case 2:
                    StartVS("NinjiaVsCannon");
                    break;
            }
        });
        for (int i = 0; i < _levelBtns.Length; i++)
        {
            // Unlock states: 2 means newly unlocked, animated once and then promoted to 3. 3 means
            // unlocked. Any other value leaves the button as configured in the scene.
            if (PlayerPrefs.GetInt("NinjaLevel" + i) == 2)
            {
                Debug.Log("第一次解锁关卡" + (i + 1));
                // Copied to locals because the completion lambda runs after the loop, when the
                // shared i has moved on.
                Button levelbtn = _levelBtns[i];
                PlayerPrefs.SetInt("NinjaLevel" + i, 3);
                _scrollRect.GetComponent<NinjaScrollRect>().SetPos(i);
                ParticleSystem texiao = Instantiate(_texiao);
                texiao.transform.parent = _levelBtns[i].transform;
                texiao.transform.localPosition = Vector3.zero;
                // After the scroll tween, the button shakes and becomes clickable. Its particle
                // effect plays and is destroyed one second later.
                _scrollRect.DOMoveX(_levelBtns[0].GetComponent<RectTransform>().position.x, 0.5f).onComplete = () =>
                   {
                       Singleton<AudioManager>.Instance.PlayEffect("解锁瞬间");
                       levelbtn.transform.DOPunchRotation(new Vector3(0, 0, 10), 0.5f, 10, 1);
                       levelbtn.interactable = true;
                       texiao.Play();
                       Destroy(texiao.gameObject, 1);
                   };
            }
            else if (PlayerPrefs.GetInt("NinjaLevel" + i) == 3)
            {
                _levelBtns[i].interactable = true;
            }
        }
    }
    public void SetNextUI()
    {
        // The first tutorial clear of level 0 unlocks nothing. Otherwise, beating level n marks
        // NinjaLevel n+3 as 2 unless it is already 3. For example, index 1 writes NinjaLevel4,
        // which Start animates on the next load.
        if (NinjaTips.TipsBool && _index == 0)
        {
            Debug.Log("完成教程");
        }
        else if(PlayerPrefs.GetInt("NinjaLevel" + (_index+3)) != 3)
        {
            PlayerPrefs.SetInt("NinjaLevel" + (_index + 3), 2);
            Debug.Log("解锁NinjaLevel" + (_index + 3+1));
        }
        Transform btnBackGround = _nextBtn.transform.parent;
        btnBackGround.parent.gameObject.SetActive(true);
        // Both panels tween to fixed local positions over 0.5 seconds.
        btnBackGround.parent.Find("过关遮罩").DOLocalMoveX(0, 0.5f);
        btnBackGround.DOLocalMoveY(-220, 0.5f);
    }
    public void SetAgainUI()
    {
        // Stops the countdown at once. The fail panel appears only after a two-second wait.
        _isStart = false;
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
            {
                Transform btnBackGround = _againBtn.transform.parent;
                btnBackGround.parent.gameObject.SetActive(true);
                btnBackGround.parent.Find("失败遮罩").DOLocalMoveX(0, 0.5f);
                btnBackGround.DOLocalMoveY(-220, 0.5f);
            });

    }
    private void OnClickExit()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮1");
        // Forces landscape before loading the entry scene.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
    }
    private void OnClickNext()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮1");
        // After the tutorial, Next replays level 0 in place. TipsBool is now false, so
        // OnClickCreateLevel goes to the VS intro, and _isOnClick is reset so that call is not
        // rejected. Any other case reloads the minigame scene.
        if(NinjaTips.TipsBool&&_index==0)
        {
            NinjaTips.TipsBool = false;
            _isOnClick = true;
            _nextBtn.transform.parent.parent.gameObject.SetActive(false);
            OnClickCreateLevel(0,10);
        }
        else
        {
            SceneManager.LoadSceneAsync("忍者小游戏");
        }
    }
    private void OnClickAgain()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮1");
        SceneManager.LoadSceneAsync("忍者小游戏");
    }
    private void Tips()
    {
        _tips.transform.parent.gameObject.SetActive(true);
    }
    private void OnClickCreateLevel(int index,float time)
    {
        if (!_isOnClick)
        {
            return;
        }
        _isOnClick = false;
        Singleton<AudioManager>.Instance.PlayEffect("按钮2");
        // Everything below waits for the 0.5-second punch on the clicked button to finish.
        _levelBtns[index].transform.DOPunchRotation(new Vector3(0, 0, 10), 0.5f, 10, 1).onComplete=()=>
        {
            _time = time;
            _timeUI.transform.parent.gameObject.SetActive(true);
            // Hides the object three parents above the first level button.
            _levelBtns[0].transform.parent.parent.parent.gameObject.SetActive(false);
            _index = index;
            Debug.Log(_index);
            // Level 0 with TipsBool shows three tips, and levels 1 and 2 show two tips the first
            // time per run. Otherwise the VS animation is chosen by level: 0, 3 and 6 use Sushi;
            // 1, 4 and 7 use CatBomb; 2, 5 and 8 use Cannon.
            if (_index == 0)
            {
                if (NinjaTips.TipsBool)
                {
                    _mask.SetActive(false);
                    if (IsChinese)
                    {
                        tipsText[0].text = "拖动手指移动忍者，避开攻击";
                        tipsText[1].text = "往指定方向滑动进行跳跃";
                        tipsText[2].text = "撑到指定时间就算赢";
                    }
                    else
                    {
                        tipsText[0].text = "Drag to move ninja,avoid attack";
                        tipsText[1].text = "slide to jump";
                        tipsText[2].text = "win when time run out";
                    }
                    Tips();
                }
                else
                {
                    StartVS("NinjiaVsSushi");
                }
            }
            if (_index == 1)
            {
                if (Tips1)
                {
                    TextTips();
                    Tips();
                    Tips1 = false;
                }
                else
                {
                    StartVS("NinjiaVsCatBomb");
                }
            }
            if (_index == 2)
            {
                if (Tips2)
                {
                    TextTips();
                    Tips();
                    Tips2 = false;
                }
                else
                {
                    StartVS("NinjiaVsCannon");
                }
            }
            if (_index == 5 || _index == 8)
            {
                StartVS("NinjiaVsCannon");
            }
            if (_index == 4 || _index == 7)
            {
                StartVS("NinjiaVsCatBomb");
            }
            if (_index == 3 || _index == 6)
            {
                StartVS("NinjiaVsSushi");
            }
        };
    }
    private void TextTips()
    {
        if (IsChinese)
        {
            tipsText[0].text = "拖动手指移动忍者，避开攻击";
            tipsText[1].text = "撑到指定时间就算赢";
            // The third tip line is only hidden here; the level 0 path sets its text but never
            // reactivates it.
            tipsText[2].gameObject.SetActive(false);
        }
        else
        {
            tipsText[0].text = "Drag to move ninja,avoid attack";
            tipsText[1].text = "win when time run out";
            tipsText[2].gameObject.SetActive(false);
        }
    }
    private void StartVS(string name)
    {
        Singleton<AudioManager>.Instance.PlayEffect("vs");
        _VsDB.gameObject.SetActive(true);
        // Plays once, so its COMPLETE event fires and calls OnStartReadyGo.
        _VsDB.animation.Play(name, 1);
    }
    private void OnStartReadyGo(string type, EventObject eventObject)
    {
        _VsDB.gameObject.SetActive(false);
        _readyGoDB.gameObject.SetActive(true);
        _readyGoDB.animation.Play("ReadyGo", 1);
        // After 0.77 seconds of ReadyGo, the armature jumps to scale 150 and tweens to 100 in 0.1
        // seconds. The camera then shakes for 2 seconds and eases back to (0, 0, -10).
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.77f, () =>
          {
              _readyGoDB.transform.localScale = new Vector3(150, 150, 150);
              _readyGoDB.transform.DOScale(100, 0.1f).onComplete = () =>
                {
                    Singleton<AudioManager>.Instance.PlayEffect("解锁瞬间");
                    Camera.main.DOShakePosition(2, 0.2f, 10, 90, true).onComplete = () =>
                      {
                          Camera.main.transform.DOMove(new Vector3(0, 0, -10), 0.5f);
                      };
                };
          });
    }
    private void OnStartGame(string type, EventObject eventObject)
    {
        // Uses the _index stored by the last accepted level click.
        NinjaManager.Instance.CreateLevel(_index);
        _mask.SetActive(false);
        _readyGoDB.gameObject.SetActive(false);
        _isStart = true;
    }
    private void Update()
    {

        if (_isStart)
        {
            _time -= Time.deltaTime;
            if (_time < 10)
            {
                // {0:F} gives two decimals, and values under 10 get a leading zero; for example,
                // 7.456 shows as 07.46.
                _timeUI.text = "0" + string.Format("{0:F}", _time);
            }
            else
            {
                _timeUI.text = string.Format("{0:F}", _time);
            }
            // On the last frame _time can drop below zero. The text is overwritten with 0.0, and
            // clearing _isStart makes SetNext run only once.
            if (_time <= 0)
            {
                _isStart = false;
                _timeUI.text = "0.0";
                NinjaManager.Instance.SetNext();
                Debug.Log("时间到了");
            }
        }
    }
}
