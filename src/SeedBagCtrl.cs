/*
 * Seed-bag item. A successful drop plays AnimNames[0] on the target's armature half a second after
 * the particles start. On completion it plays AnimNames[1], reports "SeedBag" and plays the
 * success sound. A release after a drop that missed every target plays FailAE.
 */
using UnityEngine;
using DragonBones;

public class SeedBagCtrl : ItemCtrlBase {

    public string[] AnimNames;

    private UnityArmatureComponent _targetBone;

    protected override void Start()
    {
        base.Start();
        // Targets needs at least two entries, because the hint finger points from the bag to
        // Targets[1].
        Finger_Tips.Instance.ShowFinger(transform.position, Targets[1].transform.position, 1.5f, true);
    }

    protected override void OnMouseUp()
    {
        base.OnMouseUp();
        // base.OnMouseUp does not change _isCanMove, so this only skips the sound while the item
        // is locked in a pour.
        if (!_isCanMove)
        {
            return;
        }
        if (IsFail)
        {
            Debug.Log("种子失败音效");
            AudioManager.Instance.PlayEffect(FailAE, false);
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        if (IsFail)
        {
            return;
        }
        _targetBone = collision.GetComponent<UnityArmatureComponent>();
        WaitToDoSomething.Instance.WaitForTimeToDo(PsDelayTime + 0.5f, () => 
        {
            _targetBone.animation.Play(AnimNames[0], 1);
        });
    }
    protected override void FinishOne()
    {
        base.FinishOne();
        _targetBone.animation.Play(AnimNames[1], 1);
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity("SeedBag"));
        Debug.Log("种子成功音效");
        AudioManager.Instance.PlayEffect(AudioEffect, false);
    }
}
