/*
 * Sequences the label and sewing game. Start shuffles target indices, then raises the first
 * target. Each "FinishOne" slides the current target to x -15 after a second, destroys it and
 * raises the next in shuffled order. After the last target, a cloth and sewing target are created
 * and the camera zooms in. Each "FinishSewing" zooms out and destroys that pair; the second one
 * ends the scene, otherwise a new pair follows after a second.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class MingZiTieMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _targets;
    [SerializeField]
    private GameObject[] _clothes;
    [SerializeField]
    private GameObject[] _preTarget;

    /// <summary>
    /// Holds a shuffled permutation of target indices; CreateClotheAndTarget removes entries, so it
    /// also serves as the pool of unused cloth indices.
    /// </summary>
    private List<int> _randomNumList = new List<int>();

    private GameObject _curClothe;
    private GameObject _curTarget;

    private int _count;

    void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
        MessageCenter.AddMsgListener("FinishSewing", OnFinishSewing);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
        MessageCenter.RemoveMsgListener("FinishSewing", OnFinishSewing);
    }

    // Use this for initialization
    void Start()
    {
        RandomTheNum();

        Show();
        Debug.Log("名字贴提示音1");
        VoiceManager.Instance.PlayVoices("名字贴1");
    }

    private void OnFinishOne(MessageEntity msgEntity)
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, delegate ()
        {
            // _curGo is read when the delay ends, not when the message arrives.
            _curGo.transform.DOMoveX(-15, 1).onComplete = OnMoveComplete;
        });
    }

    private void OnMoveComplete()
    {
        Destroy(_curGo);

        _index++;
        // After the last target the sewing phase starts instead of Show, which would index past
        // the shuffled list.
        if (_index >= _targets.Length)
        {
            Debug.Log("完成拼名字贴");
            CreateClotheAndTarget();
        }
        else
        {
            Show();
        }
    }

    private void OnFinishSewing(MessageEntity msgEntity)
    {
        FinishOneSewing();
        _count++;

        // Two finished sewings complete the scene, so _preTarget needs at least two entries.
        if (_count >= 2)
        {
            Debug.Log("完成缝纫");

            Debug.Log("完成所有衣服音效");
            Singleton<AudioManager>.Instance.PlayEffect("闪亮2");
            MessageCenter.DispatchMessage("ShowGameOverEffect", new MessageEntity("TheLastStep"));

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2.5f, delegate ()
            {
                Debug.Log("播放教育漫画");
                MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
            });
        }
        else
        {
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, delegate ()
            {
                CreateClotheAndTarget();
            });
        }
    }

    private GameObject _curGo;
    private int _index;
    private int _fengIndex;
    private void Show()
    {
        _curGo = _targets[_randomNumList[_index]];
        _curGo.transform.DOMoveY(1, 1);
    }

    private void CreateClotheAndTarget()
    {
        // Picks a random remaining value and removes it, so the same cloth is never created twice.
        int index = _randomNumList[Random.Range(0, _randomNumList.Count)];

        _randomNumList.Remove(index);

        _curClothe = Instantiate(_clothes[index]);
        // _preTarget entries are taken in order, independent of which cloth was picked.
        _curTarget = Instantiate(_preTarget[_fengIndex]);

        _fengIndex++;



        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, delegate ()
        {
            // The zoom starts one second after the pair is created; FinishOneSewing tweens back to
            // (0, 0, -10) and size 5.3.
            Camera.main.transform.DOMove(new Vector3(-1.4f, 1.2f, -10), 1);
            Camera.main.DOOrthoSize(1, 1);
        });

    }

    private void FinishOneSewing()
    {
        Camera.main.transform.DOMove(new Vector3(0, 0, -10), 1);
        Camera.main.DOOrthoSize(5.3f, 1);
        // Both objects go after one second, the same length as the zoom-out tweens.
        Destroy(_curClothe,1);
        Destroy(_curTarget,1);
    }

    private void RandomTheNum()
    {
        // Keeps drawing until every index from 0 to _targets.Length - 1 has been added exactly
        // once.
        while (true)
        {
            int rNum = Random.Range(0, _targets.Length);

            if (!_randomNumList.Contains(rNum))
            {
                _randomNumList.Add(rNum);
            }

            if (_randomNumList.Count >= _targets.Length)
            {
                break;
            }
        }
    }
}
