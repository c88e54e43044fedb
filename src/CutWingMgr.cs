/*
 * Waits for two "FinishSewing" messages. Each one shows _cutRight. The second also shows both
 * wings, broadcasts the game-over effect and requests the next scene, and it sets a flag so that
 * Update fades _sr's material alpha up by one unit per second.
 */
using UnityEngine;

public class CutWingMgr : MonoBehaviour
{
    [SerializeField]
    GameObject _cutRight;
    [SerializeField]
    SpriteRenderer _sr;
    [SerializeField]
    GameObject _wingLeft;
    [SerializeField]
    GameObject _wingRight;

    bool _isBrushOver;
    int _count;
    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishSewing", OnFinishSewing);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishSewing", OnFinishSewing);
    }
    // Use this for initialization
    void Start()
    {

    }
    void OnFinishSewing(MessageEntity msgEntity)
    {
        _cutRight.SetActive(true);
        _count += 1;
        if(_count >= 2)
        {
            Debug.Log("剪翅膀完成");
            _isBrushOver = true;
            //两边翅膀是同时显示的
            _wingLeft.SetActive(true);
            _wingRight.SetActive(true);
            MessageCenter.DispatchMessage("ShowGameOverEffect");
            //加入下一关界面
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("拼蜜蜂", true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_isBrushOver)
        {
            var c = _sr.material.color;
            // From alpha 0 the fade takes about one second; the flag is cleared once alpha reaches
            // 1, so Update stops changing the material.
            c.a += Time.deltaTime * 1f;
            _sr.material.color = c;
            if(c.a >= 1)
            {
                _isBrushOver = false;
            }
        }
    }
}
