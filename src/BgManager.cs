/*
 * Spawns scenery onto two looping background strips and ends the scene once a "FinishMove" message
 * arrives. Each time a strip wraps, BgMoveCtrl dispatches "CreateItem" with that strip's name.
 * OnCreateItem maps the name to one of the two _goBgs entries, and CreateItem parents one or two
 * random props under it. From the fifth request on, _srYouErYuan is placed instead of props.
 * "FinishMove" plays an effect and dispatches the game-over effect, then dispatches
 * "PLAY_GAMEOVER_ANIM" 2.5 seconds later.
 */
using DG.Tweening;
using UnityEngine;

public class BgManager : MonoBehaviour
{
    [SerializeField]
    public GameObject[] _goBgs;
    [SerializeField]
    private GameObject[] _preItem;
    [SerializeField]
    private Transform[] _points;
    [SerializeField]
    private GameObject _srYouErYuan;

    private GameObject _curItem;
    /// <summary>
    /// Counts CreateItem calls across both strips together, not per strip.
    /// </summary>
    private int _count;

    void Awake()
    {
        MessageCenter.AddMsgListener("CreateItem", OnCreateItem);
        MessageCenter.AddMsgListener("FinishMove", OnFinishMove);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("CreateItem", OnCreateItem);
        MessageCenter.RemoveMsgListener("FinishMove", OnFinishMove);
    }
    void Start()
    {
        Finger_Tips.Instance.ShowFinger(new Vector2(10, -6.5f), 2, true);

        Debug.Log("开校巴提示音1");
        VoiceManager.Instance.PlayVoices("开校巴1");
        Singleton<AudioManager>.Instance.PlayBGM("2_BGM");

    }

    private void OnCreateItem(MessageEntity msgEntity)
    {
        // Only an exact match with the first strip's name selects it; any other key, including an
        // unknown one, goes to the second strip.
        if (msgEntity.Key ==_goBgs[0].name)
        {
            CreateItem(_goBgs[0]);
        }
        else
        {
            CreateItem(_goBgs[1]);
        }
    }

    private void OnFinishMove(MessageEntity msgEntity)
    {
        Debug.Log("到达幼儿园");
        Debug.Log("汽车到达音效");
        Singleton<AudioManager>.Instance.PlayEffect("闪亮3");
        MessageCenter.DispatchMessage("ShowGameOverEffect", new MessageEntity("TheLastStep"));

        // Delayed by 2.5 seconds, so "PLAY_GAMEOVER_ANIM" goes out well after the
        // "ShowGameOverEffect" message.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2.5f, delegate ()
            {
                Debug.Log("播放教育漫画");
                MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
            });
    }

    private void CreateItem(GameObject go)
    {
        _count++;
        // The check runs after the increment, so calls one to four spawn props. The fifth call and
        // every later one each instantiate _srYouErYuan at local x -20 on the strip and return.
        if (_count >= 5)
        {
            GameObject youErYuan = Instantiate(_srYouErYuan);
            youErYuan.transform.SetParent(go.transform);
            youErYuan.transform.localPosition = new Vector3(-20, 0, 0);
            return;
        }

        // Integer Random.Range excludes its maximum, so rNum is 1 or 2; the loop reads _points[0]
        // and possibly _points[1], so _points needs at least two entries.
        int rNum = Random.Range(1, 3);
        for (int i = 0; i < rNum; i++)
        {
            int randNum= Random.Range(0, _preItem.Length);
            _curItem = Instantiate(_preItem[randNum]);
            _curItem.transform.SetParent(go.transform);
            // The first prop gets sorting order 4 and the second gets 6, so a second prop draws
            // over the first.
            if (i == 0)
            {
                _curItem.GetComponent<SpriteRenderer>().sortingOrder = 4;
            }
            else
            {
                _curItem.GetComponent<SpriteRenderer>().sortingOrder = 6;
            }
            _curItem.transform.localPosition = _points[i].transform.position;
        }
    }
}
