/*
 * Shows a side-view role once its matching sort role is placed, then walks it step by step to the
 * bus. A FinishOne message whose Key equals Name reveals the role and hides its number tip.
 * GetOnTheBus then walks it through the _trans slots from Index-1 down to 0, with a one-second
 * pause between steps, and broadcasts OneRoleGotOnTheCar when it arrives.
 */
using DragonBones;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 角色侧面父物体，根据名字判断是否是自己
/// </summary>
public class RoleSideParent : MonoBehaviour
{
    public string Name;
    public int Index;
    [SerializeField] private GameObject _goRoleSide;
    [SerializeField] private GameObject _goTipsNum;
    [SerializeField] private UnityEngine.Transform[] _trans;
    private UnityArmatureComponent _bone;
    private float _moveTime = 2f;                    //移动的时间

    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
        MessageCenter.AddMsgListener("GetOnTheBus", OnGetOnTheBus);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
        MessageCenter.RemoveMsgListener("GetOnTheBus", OnGetOnTheBus);
    }

    private void Start()
    {
        _bone = _goRoleSide.GetComponent<UnityArmatureComponent>();
    }

    /// <summary>
    /// 显示侧面的角色
    /// </summary>
    /// <param name="msgEntity"></param>
    private void OnFinishOne(MessageEntity msgEntity)
    {
        if (Name == msgEntity.Key)
        {
            _goRoleSide.SetActive(true);
            _goTipsNum.SetActive(false);
        }
    }

    /// <summary>
    /// 上车啦
    /// </summary>
    /// <param name="msgEntity"></param>
    private void OnGetOnTheBus(MessageEntity msgEntity)
    {
        GetOnTheBus();
    }

    /// <summary>
    /// 上车啦
    /// </summary>
    private void GetOnTheBus()
    {
        // Index is decremented before use, so it must start at 1 or more for _trans[Index] to stay
        // in range.
        Index--;
        if (Index <= 0)
        {
            _moveTime = 1.8f;
        }
        _bone.animation.Play("Walk", -1);
        _goRoleSide.transform.DOMoveX(_trans[Index].localPosition.x, _moveTime).onComplete = OnMoveComplete;
    }

    /// <summary>
    /// 角色上车结束
    /// </summary>
    private void OnMoveComplete()
    {
        // Each finished step shortens the next move by 0.2 s. With Index 3 the moves take 2 s to
        // _trans[2], 1.8 s to _trans[1], then 1.8 s again to _trans[0] because the last step
        // resets the time.
        _moveTime -= 0.2f;      //加速上车速度
        _bone.animation.Play("Idle", -1);
        if (Index <= 0)
        {
            _goRoleSide.SetActive(false);
            MessageCenter.DispatchMessage("OneRoleGotOnTheCar", null);
        }
        else
        {
            WaitToDoSomething.Instance.WaitForTimeToDo(1f, () =>
            {
                GetOnTheBus();
            });
        }
    }
}
