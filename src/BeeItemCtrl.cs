/*
 * Handles one draggable bee-puzzle piece. Pressing it shows the Tips sprites and lifts its
 * sprite's sorting order. When its trigger touches one of Targets, the piece becomes that target's
 * child and tweens to the target plus Offset; when the tween ends it broadcasts "FinishOne" and
 * plays the success sound. Releasing always hides the Tips, and it plays FailAE if the last
 * trigger contact was not a target.
 */
using UnityEngine;
using DG.Tweening;

public class BeeItemCtrl : ItemCtrlBase
{
    public GameObject[] Tips;
    Color _color;
    SpriteRenderer _curSp;

    protected override void Start()
    {
        _originPos = this.transform.localPosition;
        _isCanMove = true;
        // Only the piece with this exact object name shows the drag hint, which runs from the
        // piece to its first target.
        if (this.gameObject.name == "蜜蜂触角")
        {
            Singleton<Finger_Tips>.Instance.ShowFinger(this.transform.position, Targets[0].transform.position, 1.5f, true);
        }
    }

    private void OnMouseDown()
    {
        if (!_isCanMove)
            return;

        SetTips(1);
        _curSp = transform.GetComponent<SpriteRenderer>();
        if (_curSp != null)
        {
            // The order is raised by 10 while held and lowered by the same 10 in only one place:
            // on reaching a target, or in OnMouseUp. A placed piece has _isCanMove false, so
            // OnMouseUp returns before lowering it a second time.
            _curSp.sortingOrder += 10;
        }
    }
    protected override void OnMouseUp()
    {
        base.OnMouseUp();
        SetTips(0);

        if (!_isCanMove)
            return;

        if (IsFail)
        {
            Debug.Log("拼蜜蜂错误音效");
            Singleton<AudioManager>.Instance.PlayEffect(FailAE);
        }

        if (_curSp != null)
        {
            _curSp.sortingOrder -= 10;
        }
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // IsFail is set true for each non-matching target checked before a match. For example,
        // with Targets [A, B], touching B sets it true at A, then false at B, and the loop stops.
        for (int i = 0; i < Targets.Length; i++)
        {
            if (collision.gameObject == Targets[i])
            {
                Targets[i].GetComponent<Collider2D>().enabled = false;
                this.GetComponent<Collider2D>().enabled = false;
                _isCanMove = false;
                this.transform.SetParent(Targets[i].transform);
                var pos = collision.transform.position + Offset;
                //偏移1，改为移动模式
                this.transform.DOMove(pos, 0.5f).onComplete = OnMoveComplete;
                if (Singleton<Finger_Tips>.Instance != null)
                {
                    Singleton<Finger_Tips>.Instance.CloseFinger();
                }
                IsFail = false;
                if (_curSp != null)
                {
                    _curSp.sortingOrder -= 10;
                }
                break;
            }
            else
            {
                IsFail = true;
            }
        }
    }
    void OnMoveComplete()
    {
        MessageCenter.DispatchMessage("FinishOne");

        Debug.Log("拼蜜蜂正确音效");
        Singleton<AudioManager>.Instance.PlayEffect(AudioEffect);
    }
    void SetTips(float colorA)
    {
        for (int i = 0; i < Tips.Length; i++)
        {
            _color = Tips[i].GetComponent<SpriteRenderer>().color;
            _color.a = colorA;
            Tips[i].GetComponent<SpriteRenderer>().color = _color;
        }
    }
}
