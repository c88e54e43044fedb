/*
 * Base class for items the player drags onto a target. While _isCanMove is set the item follows
 * the pointer, and on release it tweens back to its start. Touching one of Targets moves it next
 * to that target by Offset, plays the pour animation, starts particles after PsDelayTime and calls
 * FinishOne after DelayTime. FinishOne returns the item and re-enables dragging. IsFail records
 * whether the last trigger missed every target, for subclasses to read after calling the base
 * method.
 */
using UnityEngine;
using DG.Tweening;

public class ItemCtrlBase : MonoBehaviour
{
    public GameObject[] Targets;

    public float DelayTime;

    public float PsDelayTime;

    public string AudioEffect;

    public string FailAE;

    public Vector3 Offset;

    protected Vector3 _originPos;

    protected bool _isCanMove;

    protected Animation _anim;

    protected ParticleSystem _ps;

    protected bool IsFail;

    protected virtual void Start()
    {
        // Local start position; every return tween goes back here.
        _originPos = transform.localPosition;
        _isCanMove = true;
        _anim = GetComponent<Animation>();
        _ps = GetComponentInChildren<ParticleSystem>();
    }

    protected virtual void OnMouseDrag()
    {
        if (!_isCanMove)
        {
            return;
        }
        // Z is forced to 0 so the item stays on the 2D plane instead of taking the camera's depth.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(pos.x, pos.y, 0);
    }

    protected virtual void OnMouseUp()
    {
        if (!_isCanMove)
        {
            return;
        }
        transform.DOLocalMove(_originPos, 0.3f).OnComplete(OnMoveOriginPosComplete);
        // The collider stays off during the 0.3 s return, so the item cannot trigger on targets it
        // passes over. OnMoveOriginPosComplete turns it back on.
        transform.GetComponent<Collider2D>().enabled = false;
    }

    private void OnMoveOriginPosComplete()
    {
        transform.GetComponent<Collider2D>().enabled = true;
        IsFail = false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        for (int i = 0; i < Targets.Length; i++)
        {
            if (collision.gameObject == Targets[i])
            {
                // Turning off the target's collider means each target can be served only once.
                Targets[i].GetComponent<Collider2D>().enabled = false;
                GetComponent<Collider2D>().enabled = false;
                _anim.Play("倒东西");
                WaitToDoSomething.Instance.WaitForTimeToDo(PsDelayTime, () => {
                    _ps.Play();
                });
                _isCanMove = false;
                transform.position = collision.transform.position + Offset;
                WaitToDoSomething.Instance.WaitForTimeToDo(DelayTime, () => {
                    FinishOne();
                });
                if (Finger_Tips.Instance != null)
                {
                    Finger_Tips.Instance.CloseFinger();
                }
                IsFail = false;
                break;
            }else
            {
                // This is set for each non-matching target checked before a match. A later match
                // resets it to false and ends the loop.
                IsFail = true;
            }
        }
    }

    protected virtual void FinishOne()
    {
        transform.DOLocalMove(_originPos, 0.5f).OnComplete(OnMoveOriginPosComplete);
        // Dragging is re-enabled when the 0.5 s return tween starts, not when it ends.
        _isCanMove = true;
        _anim.Play("倒东西还原");
    }
}
