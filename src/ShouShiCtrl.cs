/*
 * Shows the Target's sprite as a placement hint while dragging and hides it on release or on any
 * trigger contact. The base handler runs first each time.
 */
using UnityEngine;

public class ShouShiCtrl : MoveToTarget_Base
{
    protected override void OnMouseDrag()
    {
        base.OnMouseDrag();
        Target.GetComponent<SpriteRenderer>().enabled = true;
    }
    protected override void OnMouseUp()
    {
        base.OnMouseUp();
        Target.GetComponent<SpriteRenderer>().enabled = false;
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        Target.GetComponent<SpriteRenderer>().enabled = false;
    }

}
