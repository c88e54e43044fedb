/*
 * Runs the protect-the-bee game. The start button broadcasts "START_GAME", slides _goBottom away,
 * shows the level and schedules the first spawn. After that, each "NEXT_ITEM" schedules another
 * spawn and may raise the level. While running, the score grows by the level each second, and
 * beating the stored best score shows a one-time new-record notice. Rewards add shield and
 * shockwave charges, which the buttons spend under a shared three-second cooldown. "GAME_OVER"
 * saves the best score and alternates between a game-over panel and a comic animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProtectTheBeeMgr : MonoBehaviour
{
    [SerializeField]
    GameObject _goBottom;
    [SerializeField]
    Button _btnStart;
    [SerializeField]
    Text _txtLevel;
    [SerializeField]
    Button _btnShield;
    [SerializeField]
    Button _btnShockWave;
    [SerializeField]
    Text _txtShield;
    [SerializeField]
    Text _txtShockWave;
    [SerializeField]
    Text _txtCurLevel;
    [SerializeField]
    Text _txtScore;
    [SerializeField]
    Text _txtNewRecord;
    [SerializeField]
    GameObject[] _preGo1;
    [SerializeField]
    GameObject[] _preGo2;
    [SerializeField]
    GameObject[] _preReward;

    /// <summary>
    /// Counts items finished since the last level-up; it is compared against _levelCount.
    /// </summary>
    int _count;
    //level=1,d=2
    //level=2,d=3
    //level=3,d=4
    //level=4,d=5
    //level=5,d=6
    //level=6,d=7
    //level=7,d=8
    //level=8,d=9
    //level=9,d=10
    int _levelCount = 2;
    int _level = 1;
    int _shieldCount;
    int _swCount;
    bool _isFreeze;
    bool _isGameOver;
    float _timer;
    int _score;
    /// <summary>
    /// Holds the best score read at start; it becomes -1 once the record notice has shown, so the
    /// notice appears once per game.
    /// </summary>
    int _curBestScore;
    bool _isStart;
    private void Awake()
    {
        MessageCenter.AddMsgListener("NEXT_ITEM", OnNextItem);
        MessageCenter.AddMsgListener("GET_REWARD", OnGetReward);
        MessageCenter.AddMsgListener("GAME_OVER", OnGameOver);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("NEXT_ITEM", OnNextItem);
        MessageCenter.RemoveMsgListener("GET_REWARD", OnGetReward);
        MessageCenter.RemoveMsgListener("GAME_OVER", OnGameOver);
    }
    // Use this for initialization
    void Start()
    {
        var go = _btnStart.transform.Find("点击开始游戏").gameObject;
        go.GetComponent<Image>().sprite = LanguageLocalization.GetSprite("点击开始游戏");
        go.GetComponent<Image>().SetNativeSize();
        _btnStart.onClick.AddListener(() =>
        {
            StartGame();
        });
        _btnShield.onClick.AddListener(OnBtnShieldClick);
        _btnShockWave.onClick.AddListener(OnBtnSWClick);
        // GetInt returns 0 when nothing is stored, so in the first game any positive score counts
        // as a record.
        _curBestScore = PlayerPrefs.GetInt("BestScore");

        Debug.Log("保护蜜蜂提示音1");
        VoiceManager.Instance.PlayVoices("保护蜜蜂1");
    }

    // Update is called once per frame
    void Update()
    {
        if (_isGameOver)
            return;
        if (_isStart)
        {
            _timer += Time.deltaTime;
            // The timer resets to 0 rather than subtracting 1, so each tick comes after at least a
            // full second; at level 3 each tick adds 3 points.
            if (_timer >= 1)
            {
                _timer = 0;
                SetScore();
            }
        }
    }
    void SetScore()
    {
        _score += _level;
        _txtScore.text = _score.ToString();
        //检测新纪录
        if (_score > _curBestScore && _curBestScore != -1)
        {
            ShowNewRecord();
        }
    }
    void ShowNewRecord()
    {
        _curBestScore = -1;
        _txtNewRecord.gameObject.SetActive(true);
        _txtNewRecord.text = "新纪录！";
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => 
        {
            _txtNewRecord.gameObject.SetActive(false);
        });
    }
    void StartGame()
    {
        _btnStart.gameObject.SetActive(false);
        MessageCenter.DispatchMessage("START_GAME");
        _goBottom.transform.DOMoveY(-3, 2).onComplete = OnBottomMoveComplete;
        // The first item spawns after 2 seconds, matching the 2-second slide of the bottom.
        Invoke("CreateItem", 2f);
        ShowLevel();
        _isStart = true;
    }
    void OnGameOver(MessageEntity msgEntity)
    {
        SingletonMono<WaitToDoSomething>.Instance.StopAllCoroutines();

        if (_score > PlayerPrefs.GetInt("BestScore"))
        {
            PlayerPrefs.SetInt("BestScore", _score);
        }
        _isGameOver = true;
        // FailTimes alternates between 0 and 1 across game overs. One loss shows the game-over
        // panel with the score, and the next plays the comic and resets the value.
        if (PlayerPrefs.GetInt("FailTimes") == 0)
        {
            PlayerPrefs.SetInt("FailTimes", 1);
            //弹出游戏失败界面
            MessageCenter.DispatchMessage("SHOW_GAME_OVER", new MessageEntity(null, _score));
        }
        else
        {
            //播放漫画
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, () => 
            {
                Debug.Log("播放教育漫画");
                MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
            });
            
            PlayerPrefs.SetInt("FailTimes", 0);
        }
    }

    void OnNextItem(MessageEntity msgEntity)
    {
        _count += 1;
        var time = 1f;
        // Moving up a level stops once the level reaches 9, and after that the count keeps
        // climbing without changing the level.
        if (_count >= _levelCount && _level < 9)
        {
            // A level-up delays the next spawn by 3 seconds instead of 1. With _levelCount
            // starting at 2, level 2 comes after 2 items and level 3 after 3 more.
            time = 3f;
            _count = 0;
            _levelCount += 1;
            _level += 1;
            ShowLevel();
        }
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () => 
        {
            CreateItem();
        });
    }
    void OnBottomMoveComplete()
    {
        _goBottom.SetActive(false);
    }
    void OnBtnSWClick()
    {
        // The click is ignored after game over, during the 3-second cooldown, or when no charges
        // are left.
        if (_isGameOver)
            return;
        if (_isFreeze)
            return;
        if (_swCount <= 0)
            return;
        _swCount -= 1;
        _txtShockWave.text = _swCount.ToString();
        MessageCenter.DispatchMessage("SHOCKWAVE");
        Freezing();
    }
    void OnBtnShieldClick()
    {
        // Both buttons share _isFreeze, so using either one blocks both for 3 seconds.
        if (_isGameOver)
            return;
        if (_isFreeze)
            return;
        if (_shieldCount <= 0)
            return;
        _shieldCount -= 1;
        _txtShield.text = _shieldCount.ToString();
        MessageCenter.DispatchMessage("SHIELD");
        Freezing();
    }
    void OnGetReward(MessageEntity msgEntity)
    {
        // Any key other than "Shield" counts as a shockwave charge.
        if (msgEntity.Key == "Shield")
        {
            _shieldCount += 1;
            _txtShield.text = _shieldCount.ToString();
        }
        else
        {
            _swCount += 1;
            _txtShockWave.text = _swCount.ToString();
        }
    }
    void Freezing()
    {
        _isFreeze = true;
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(3, () =>
        {
            _isFreeze = false;
        });
    }
    void ShowLevel()
    {
        _txtLevel.gameObject.SetActive(true);
        _txtLevel.text = "Level " + _level;
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => 
        {
            _txtLevel.gameObject.SetActive(false);
        });

        // Shows the level against 9, the highest level OnNextItem reaches.
        _txtCurLevel.text = _level + " / 9";
    }

    void CreateItem()
    {
        if (_isGameOver)
        {
            return;
        }
        // r runs from 0 to 99. Above 70 (29 values), one of two _preGo1 prefabs spawns with a
        // random move flag, a count of 2 to 4 and a stay of 4 to 7 seconds, plus a reward when
        // above 85. Otherwise one of five _preGo2 prefabs spawns, plus a reward when below 15.
        var r = UnityEngine.Random.Range(0, 100);
        if (r > 70)
        {
            var r1 = UnityEngine.Random.Range(0, 2);
            var r2 = UnityEngine.Random.Range(0, 2);
            GameObject go = Instantiate(_preGo1[r1]);
            var cc = go.GetComponent<CloudCreateObjBase>();
            cc.IsMove = r2 == 0;
            cc.Count = UnityEngine.Random.Range(2, 5);
            cc.StayTime = UnityEngine.Random.Range(4f, 7f);

            if (r > 85)
            {
                var r3 = UnityEngine.Random.Range(0, 2);
                Instantiate(_preReward[r3]);
            }
        }
        else
        {
            var r1 = UnityEngine.Random.Range(0, 5);
            Instantiate(_preGo2[r1]);

            if (r < 15)
            {
                var r3 = UnityEngine.Random.Range(0, 2);
                Instantiate(_preReward[r3]);
            }
        }
    }
}
