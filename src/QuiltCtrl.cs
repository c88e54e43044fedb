/*
 * Controls one draggable quilt. Dragging is enabled only by the "AllQuiltDrop" message, which also
 * records the quilt's current position and scale. When its trigger touches Target, it becomes
 * Target's child and tweens to Offset in 0.3 seconds while "Unfold" plays. On arrival it
 * broadcasts "FinishOne" and "FoldQuilt" with RoleName, then plays "After" and the success sound.
 * Releasing after touching anything else plays FailAE.
 */
using UnityEngine;
using DG.Tweening;

public class QuiltCtrl : MoveToTarget_Base
{
    public string RoleName;
    DragonBones.UnityArmatureComponent _bone;
    private void Awake()
    {
        MessageCenter.AddMsgListener("AllQuiltDrop", OnAllQuiltDrop);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("AllQuiltDrop", OnAllQuiltDrop);
    }
    void OnAllQuiltDrop(MessageEntity msgEntity)
    {
        // Taking the origin here, not in Start, stores where the quilt sits when the message
        // arrives rather than where it spawned.
        _originPos = this.transform.localPosition;
        _originScale = this.transform.localScale;
        _isCanMove = true;
    }
    // Use this for initialization
    protected override void Start()
    {
        _bone = GetComponentInChildren<DragonBones.UnityArmatureComponent>();
    }
    protected override void OnMouseDown()
    {
        if (!_isCanMove)
            return;

        // Raises the quilt above the others while dragged, and it is lowered again when it lands
        // on its target or is let go elsewhere.
        _bone.sortingOrder += 10;
    }

    protected override void OnMouseUp()
    {
        base.OnMouseUp();

        if (!_isCanMove)
            return;

        _bone.sortingOrder -= 10;
        if (_isFail)
        {
            Debug.Log("被子错误音效");
            Singleton<AudioManager>.Instance.PlayEffect(FailAE);
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // _isFail reflects only the most recent trigger contact; touching Target clears it and
        // ends dragging.
        if (collision.gameObject == Target)
        {
            //这里发音效
            Debug.Log("摆的音效");
            this.transform.SetParent(Target.transform);
            this.transform.DOLocalMove(Vector3.zero + Offset, 0.3f).onComplete = OnMoveComplete;
            _bone.animation.Play("Unfold", 1);
            _isCanMove = false;
            _bone.sortingOrder -= 10;
            if (Singleton<Finger_Tips>.Instance != null)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
            _isFail = false;
        }
        else
        {
            _isFail = true;
        }
    }
    void OnMoveComplete()
    {
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity("Quilt"));
        MessageCenter.DispatchMessage("FoldQuilt", new MessageEntity(RoleName));
        _bone.animation.Play("After", 1);

        Debug.Log("被子正确音效");
        Singleton<AudioManager>.Instance.PlayEffect(AudioEffect);
    }
}
