/*
 * Counts "FinishOne" messages to stage the bag scene. _goArr entries 0 to 2 are shown at start and
 * the rest after the third message. The fifth message plays an effect, requests the "名字贴" scene
 * and dispatches "ShowGameOverEffect".
 */
using UnityEngine;

public class ShouShiMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _goArr;

    private int _count;
    void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
    }

    // Use this for initialization
    void Start()
    {
        ShowItem(0, 3);
        Debug.Log("整理书包提示音1");
        VoiceManager.Instance.PlayVoices("整理书包1");
    }

    private void OnFinishOne(MessageEntity msgEntity)
    {
        _count++;
        Debug.Log(_count);
        // Uses >= rather than ==, so ShowItem runs again on every later message; SetActive(true)
        // on an already active object changes nothing.
        if (_count >= 3)
        {
            ShowItem(3, _goArr.Length);
        }
        if (_count >= 5)
        {
            Debug.Log("完成整理书包");

            Debug.Log("完成准备书包音效");
            Singleton<AudioManager>.Instance.PlayEffect("闪亮2");
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("名字贴",4);
            MessageCenter.DispatchMessage("ShowGameOverEffect");
        }
    }

    private void ShowItem(int start, int end)
    {
        for (int i = start; i < end; i++)
        {
            _goArr[i].SetActive(true);
        }
    }
}
