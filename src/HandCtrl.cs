/*
 * Lets the player drag the hand once START_GAME has been received; before that, presses and drags
 * are ignored.
 */
using DragonBones;
using UnityEngine;

/// <summary>
/// 手掌控制脚本
/// </summary>
public class HandCtrl : MonoBehaviour
{
    private UnityArmatureComponent _bone;
    private bool _isStart;

    private void Awake()
    {
        MessageCenter.AddMsgListener("START_GAME", OnStartGame);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("START_GAME", OnStartGame);
    }

    private void Start()
    {
        _bone = GetComponentInChildren<UnityArmatureComponent>();
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    /// <param name="msgEntity"></param>
    private void OnStartGame(MessageEntity msgEntity)
    {
        _isStart = true;
    }

    private void OnMouseDown()
    {
        if (!_isStart)
        {
            return;
        }
        // A press only restarts the Idle animation; the position changes only while dragging.
        _bone.animation.Play("Idle", -1);
    }

    private void OnMouseDrag()
    {
        if (!_isStart)
        {
            return;
        }
        Vector3 screenPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // z is set to 0 because ScreenToWorldPoint keeps the camera's depth, which would otherwise
        // put the hand at the camera's z.
        transform.position = new Vector3(screenPos.x, screenPos.y, 0);     
    }
}
