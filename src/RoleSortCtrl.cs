/*
 * Handles one draggable role in the ordering game, built on MoveToTarget_Base. After a one-second
 * delay it becomes draggable and records its origin. Dropping it on its Target snaps it into
 * place, hides it and broadcasts FinishOne with the object's name, which both RoleSideParent and
 * RoleSortMgr listen for.
 */
using DragonBones;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 角色排序的单个角色控制脚本
/// </summary>
public class RoleSortCtrl : MoveToTarget_Base
{
    [SerializeField] private GameObject _goTipsNum;
    private UnityArmatureComponent _bone;
    private string _roleName;

    protected override void Start()
    {
        _roleName = gameObject.name;
        _bone = GetComponentInChildren<UnityArmatureComponent>();
        WaitToDoSomething.Instance.WaitForTimeToDo(1f, () =>
        {
            GetComponent<Collider2D>().enabled = true;
            // The origin is read only after the delay, which matches the length of RoleSortMgr's
            // one-second shuffle move, so it is taken where that move leaves the role.
            _originPos = transform.localPosition;
            _originScale = transform.localScale;
            _isCanMove = true;
            _bone.animation.Play("Idle", -1);
            _goTipsNum.SetActive(true);
            if (gameObject.name == "浣熊1")
            {
                Finger_Tips.Instance.ShowFinger(transform.position, Target.transform.position, 1.5f, true);
            }
        });
    }
    protected override void OnMouseDown()
    {
        _bone.animation.Play("Lift", -1);
    }
    protected override void OnMouseUp()
    {
        base.OnMouseUp();
        _bone.animation.Play("Idle", -1);
        if (_isFail)
        {
            Debug.Log("排序错误音效");
            AudioManager.Instance.PlayEffect(FailAE);
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == Target)
        {
            Debug.Log("摆的音效");
            // Turning off the target's collider keeps any other role from matching it, and
            // reparenting makes Offset apply in the target's local space.
            Target.GetComponent<Collider2D>().enabled = false;
            transform.SetParent(Target.transform);
            transform.DOLocalMove(Vector3.zero + Offset, 0.3f).onComplete = OnMoveComplete;
            _isCanMove = false;
            if (Finger_Tips.Instance != null)
            {
                Finger_Tips.Instance.CloseFinger();
            }
            Debug.Log("排序正确音效");
            AudioManager.Instance.PlayEffect(AudioEffect);
            _isFail = false;
        }
        else
        {
            // Touching any other trigger marks a failure, which OnMouseUp reports after the base
            // handling has run.
            _isFail = true;
        }
    }

    /// <summary>
    /// 移动完成后
    /// </summary>
    private void OnMoveComplete()
    {
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity(_roleName));
        gameObject.SetActive(false);
    }
}
