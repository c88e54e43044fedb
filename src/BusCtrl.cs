/*
 * Controls a bus that changes lane on a vertical swipe: the press point from OnMouseDown and the
 * release point from OnMouseUp decide whether it tweens to the other lane. A trigger tagged
 * ItemCol makes it brake and broadcast SetBrakeState, a CarCol2 zone blocks lane changes while the
 * bus overlaps it, and a YouErYuan zone brakes and broadcasts FinishMove. Leaving an ItemCol zone
 * plays Engine, and when Engine completes, Drive starts.
 */
using DragonBones;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 汽车控制脚本
/// </summary>
public class BusCtrl : MonoBehaviour
{
    private UnityArmatureComponent _bone;
    private Vector2 _startPos;
    private Vector2 _endPos;
    /// <summary>
    /// By the code, 0 is the lane at y 0.86, which a downward swipe leaves, and 1 is the lane at y
    /// -3.2, which an upward swipe leaves.
    /// </summary>
    private int _side;                      //代表上下（0：下面，1：上面）
    private bool _isFreeze;                 //判断车是否能移动
    private bool _isHasShowTips;            //是否已经弹出过提示

    #region 动画事件回调

    private void OnDestroy()
    {
        _bone.RemoveDBEventListener(EventObject.COMPLETE, OnBoneAnimFinish);
    }

    private void OnMouseDown()
    {
        _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private void OnMouseDrag()
    {

    }

    private void OnMouseUp()
    {
        _endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);   
        CarMove();
    }

    /// <summary>
    /// 汽车移动
    /// </summary>
    private void CarMove()
    {
        // While frozen the whole method returns, so there is no move, no hint closing and no
        // sound.
        if (_isFreeze)
        {
            return;
        }
        // Example: on side 0, a press at y 1 and a release at y -2 give endPos.y < startPos.y, so
        // side becomes 1 and the bus tweens to y -3.2 in 0.3 s; a swipe the other way changes
        // nothing.
        if (_side == 0)
        {
            if (_endPos.y < _startPos.y)
            {
                _side++;
                transform.DOMoveY(-3.2f, 0.3f);
            }
        }
        else if (_side == 1)
        {
            if (_endPos.y > _startPos.y)
            {
                _side--;
                transform.DOMoveY(0.86f, 0.3f);
            }
        }
        // This is reached whenever the bus is not frozen, so the hint closes and the lane-change
        // sound plays even when the swipe direction left the bus where it was.
        if (Finger_Tips.Instance != null)
        {
            Finger_Tips.Instance.CloseFinger();
        }
        Debug.Log("汽车变道音效");
        AudioManager.Instance.PlayEffect("甩1");
    }

    /// <summary>
    /// 动画播放完毕
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eventObject"></param>
    private void OnBoneAnimFinish(string type, EventObject eventObject)
    {
        if (eventObject.animationState.name == "Engine")
        {
            _bone.animation.Play("Drive", -1);
        }
    }

    #endregion 动画事件回调

    /// <summary>
    /// 弹出提示
    /// </summary>
    private void ShowTips()
    {
        if (_isHasShowTips)
        {
            return;
        }
        if (_side == 0)
        {
            // The finger points 6 units down from lane 0 and 6 units up from lane 1, the direction
            // CarMove needs to change lane; _isHasShowTips limits it to one showing.
            Finger_Tips.Instance.ShowFinger(transform.position, transform.position + new Vector3(0, -6, 0), 1f, true);
        }
        else
        {
            Finger_Tips.Instance.ShowFinger(transform.position, transform.position + new Vector3(0, 6, 0), 1f, true);
        }
        _isHasShowTips = true;
    }

    private void Start()
    {
        _bone = GetComponentInChildren<UnityArmatureComponent>();
        _bone.AddDBEventListener(EventObject.COMPLETE, OnBoneAnimFinish);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ItemCol")
        {
            Debug.Log("刹车音效");
            AudioManager.Instance.PlayEffect("刹车声");
            _bone.animation.Play("Brake", 1);
            MessageCenter.DispatchMessage("SetBrakeState", new MessageEntity(null, true));
            ShowTips();
        }
        if (collision.gameObject.tag == "CarCol2")
        {
            _isFreeze = true;
        }
        if (collision.gameObject.tag == "YouErYuan")
        {
            _bone.animation.Play("Brake", 1);
            MessageCenter.DispatchMessage("SetBrakeState", new MessageEntity(null, true));
            MessageCenter.DispatchMessage("FinishMove", null);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ItemCol")
        {
            _bone.animation.Play("Engine", 1);
            MessageCenter.DispatchMessage("SetBrakeState", new MessageEntity(null, false));
        }
        if (collision.gameObject.tag == "CarCol2")
        {
            _isFreeze = false;
        }
    }
}
