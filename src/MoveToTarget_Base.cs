using DG.Tweening;
using UnityEngine;

/// <summary>
/// Draggable item with a single target, the sibling of ItemCtrlBase. Dropped on Target it parks there
/// at Offset and sends "FinishOne" keyed with its name; released elsewhere it goes back home.
/// </summary>
public class MoveToTarget_Base : MonoBehaviour
{
    public GameObject Target;

    public Vector3 Offset;

    public string AudioEffect;

    public string FailAE;

    protected Vector3 _originPos;

    protected Vector3 _originScale;

    protected bool _isCanMove;

    protected bool _isFail;

    protected virtual void Start()
    {
        _originPos = transform.localPosition;
        _originScale = transform.localScale;
        _isCanMove = true;
    }

    protected virtual void OnMouseDown()
    {
    }

    protected virtual void OnMouseDrag()
    {
        if (!_isCanMove)
        {
            return;
        }
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(pos.x, pos.y, 0);
    }

    protected virtual void OnMouseUp()
    {
        if (!_isCanMove)
        {
            return;
        }
        // As in ItemCtrlBase, the collider stays off on the way home.
        transform.localScale = _originScale;
        transform.DOLocalMove(_originPos, 0.3f).OnComplete(OnMoveOriginPosComplete);
        GetComponent<Collider2D>().enabled = false;
    }

    private void OnMoveOriginPosComplete()
    {
        GetComponent<Collider2D>().enabled = true;
        _isFail = false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == Target)
        {
            Target.GetComponent<Collider2D>().enabled = false;
            transform.SetParent(Target.transform);
            transform.DOLocalMove(Offset, 0.3f).onComplete = OnMoveComplete;
            _isCanMove = false;
            if (Finger_Tips.Instance != null)
            {
                Finger_Tips.Instance.CloseFinger();
            }
            _isFail = false;
        }
        else
        {
            _isFail = true;
        }
    }

    private void OnMoveComplete()
    {
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity(gameObject.name));
    }
}
