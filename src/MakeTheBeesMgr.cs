/*
 * Runs the coloring step: it plays an intro voice and a rotate hint. On each "FINISH_STEP" it
 * waits one second, then either reveals the next of _goColors with a drag hint or, once four are
 * shown, broadcasts the game-over effect. It then destroys _goColor and _goZhiTong after one
 * second and shows _goCutWing two seconds later.
 */
using UnityEngine;

public class MakeTheBeesMgr : MonoBehaviour
{
    [SerializeField]
    GameObject[] _goColors;
    [SerializeField]
    GameObject _goZhiTong;
    [SerializeField]
    GameObject _goColor;
    [SerializeField]
    GameObject _goCutWing;

    int _index;
    float _tipsY = 3;
    private void Awake()
    {
        MessageCenter.AddMsgListener("FINISH_STEP", OnFinishStep);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FINISH_STEP", OnFinishStep);
    }
    // Use this for initialization
    void Start()
    {
        Debug.Log("做蜜蜂提示音1");
        VoiceManager.Instance.PlayVoices("做蜜蜂1");
        //顺时针旋转提示
        Singleton<Finger_Tips>.Instance.ShowRotateFinger(new Vector2(0, 0));
    }
    void OnFinishStep(MessageEntity msgEntity)
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () => 
        {
            // _index counts the colors already shown, so the "FINISH_STEP" that arrives after four
            // are shown ends the step; _goColors needs at least four entries.
            if (_index >= 4)
            {
                Debug.Log("涂完颜色");
                //显示游戏胜利特效
                MessageCenter.DispatchMessage("ShowGameOverEffect");

                Destroy(_goColor, 1);
                Destroy(_goZhiTong, 1);
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () => 
                {
                    //到达下一步骤
                    _goCutWing.SetActive(true);
                });
                
            }
            else
            {
                //显示下一步
                _goColors[_index].SetActive(true);
                SetFingerTips();
                _index += 1;
            }
        });
    }

    void SetFingerTips()
    {
        Singleton<Finger_Tips>.Instance.ShowFinger(new Vector2(-1.8f, _tipsY), new Vector2(1.8f, _tipsY), 1.5f, true);
        // Each hint sits 2 units lower than the last: y is 3, 1, -1 and -3 for the four colors.
        _tipsY -= 2;
    }
}
