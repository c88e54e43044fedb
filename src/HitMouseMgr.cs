/*
 * Runs the whack-a-mole round by spawning moles at random free slots from _mousePos. After each
 * mole reports through "ShowMouse", the manager frees its slot and spawns one replacement 0.4 s
 * later. The eighth hit sets _isFinish, which blocks further spawns, and loads the next scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitMouseMgr : MonoBehaviour {

    [SerializeField]
    private GameObject _preMouse;
    [SerializeField]
    private Transform[] _mousePos;

    private int _score;
    private bool _isFinish;

    /// <summary>
    /// Slots now occupied. RandomDiffNum adds to this list and OnShowMouse removes from it, so no
    /// two live moles share a position.
    /// </summary>
    private List<int> _indexList = new List<int>();

    private void Awake()
    {
        MessageCenter.AddMsgListener("ShowMouse", OnShowMouse);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("ShowMouse", OnShowMouse);
    }

    void Start () {
        // Starts with two moles. Each report then spawns exactly one, so two are in play except
        // during the 0.4 s gaps.
        ShowMouse(2);
    }

    private void OnShowMouse(MessageEntity msgEntity)
    {
        if (msgEntity != null && msgEntity.Key == "Hit")
        {
            Debug.Log("计数计分");
            _score++;
            if (_score == 8)
            {
                _isFinish = true;
                MessageCenter.DispatchMessage("ShowGameOverEffect");
                SceneMgr.Instance.LoadNextScene("种土豆", true);
            }
        }
        // Value[0] carries the slot index sent by HitMouseCtrl.
        int posIndex = (int)msgEntity.Value[0];
        if (_indexList.Contains(posIndex))
        {
            _indexList.Remove(posIndex);
        }
        WaitToDoSomething.Instance.WaitForTimeToDo(0.4f, () => {
            ShowMouse();
        });
    }

    private void ShowMouse(int count = 1)
    {
        if (_isFinish)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            int j = RandomDiffNum();
            GameObject obj = Instantiate(_preMouse);
            obj.transform.position = _mousePos[j].position;
            obj.GetComponent<HitMouseCtrl>().PosIndex = j;
        }
        Debug.Log("老鼠出现音效");
        AudioManager.Instance.PlayEffect("地鼠出现", false);
    }

    /// <summary>
    /// Draws a slot in [0, _mousePos.Length), retries while the slot is occupied, and then marks
    /// the chosen slot as taken.
    /// </summary>
    private int RandomDiffNum()
    {
        int num = Random.Range(0, _mousePos.Length);
        if (_indexList.Contains(num))
        {
            return RandomDiffNum();
        }
        _indexList.Add(num);
        return num;
    }
}
