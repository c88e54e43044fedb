/*
 * Counts "FinishOne" messages. After the sixth it reveals the bee body, shrinks the head and moves
 * it to (0, 2.3). When that move ends, the head is parented to the body, the body flies up to y 10
 * and the game-over effect is broadcast. When the flight ends, the next scene is loaded.
 */
using UnityEngine;
using DG.Tweening;

public class BeePuzzleMgr : MonoBehaviour
{
    [SerializeField]
    GameObject _beeHead;
    [SerializeField]
    GameObject _beeBody;

    int _count;
    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
    }
    void OnFinishOne(MessageEntity msgEntity)
    {
        _count += 1;
        if (_count >= 6)
        {
            Debug.Log("拼好蜜蜂头部");
            _beeBody.SetActive(true);
            //让头部缩放，位置偏移
            _beeHead.transform.DOScale(0.6f, 1.5f);
            _beeHead.transform.DOMove(new Vector3(0, 2.3f), 1.5f).onComplete = OnHeadMoveComplete;
        }

    }
    void OnHeadMoveComplete()
    {
        //头部完成拼装
        //头部结合身体一起移动
        _beeHead.transform.SetParent(_beeBody.transform);
        // Parenting the head first makes it travel with the body's DOMoveY.
        _beeBody.transform.DOMoveY(10, 2).onComplete = OnBodyMoveComplete;
        //让蜜蜂身体移动消失，改场景
        //避免舞台移动事件Bug，在另一个物体上发消息
        MessageCenter.DispatchMessage("ShowGameOverEffect", new MessageEntity("TheLastStep"));
    }
    void OnBodyMoveComplete()
    {
        //加载下一场景
        Debug.Log("蜜蜂飞走，关卡结束");
        SingletonNormal<SceneMgr>.Instance.LoadNextScene("保护蜜蜂", true);
    }

}
