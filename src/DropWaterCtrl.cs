/*
 * Watering variant of the draggable item. After a successful drop it plays AudioEffect once
 * PsDelayTime has passed, which is when the base class starts its particles. Each finished
 * watering is reported with the key "DropWater".
 */
using UnityEngine;

public class DropWaterCtrl : ItemCtrlBase
{

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        // The base call leaves IsFail true when the collider matched none of Targets, so no sound
        // is scheduled.
        if (IsFail)
        {
            return;
        }
        WaitToDoSomething.Instance.WaitForTimeToDo(PsDelayTime, () => {
            Debug.Log("浇水音效");
            AudioManager.Instance.PlayEffect(AudioEffect, false);
        });
    }

    protected override void FinishOne()
    {
        base.FinishOne();
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity("DropWater"));
    }
}
