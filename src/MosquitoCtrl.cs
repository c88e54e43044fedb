/*
 * Drives one mosquito. It flies at 2.5 units per second toward a random point in x -8..8 and y
 * -4.5..4.5, picks a new point on arrival and flips its x scale to face it. Clicks shake it until
 * its last life, which plays the Hit animation; when that animation completes, the object is
 * destroyed and "MosquitoDie" is broadcast.
 */
using UnityEngine;
using DG.Tweening;

public class MosquitoCtrl : MonoBehaviour
{
    public int Life = 3;
    Vector3 _targetPos;
    DragonBones.UnityArmatureComponent _bone;
    // Use this for initialization
    void Start()
    {
        _bone = GetComponentInChildren<DragonBones.UnityArmatureComponent>();
        _bone.AddDBEventListener(DragonBones.EventObject.COMPLETE, OnBoneAnimFinish);
        RandomPos();
    }
    private void Update()
    {
        var pos = transform.position;
        transform.position = Vector2.MoveTowards(pos, _targetPos, Time.deltaTime * 2.5f);
        // The distance is measured before this frame's move, so a new target is picked on the
        // frame after arrival.
        if((pos - _targetPos).magnitude <= 0.01f)
        {
            RandomPos();
        }
    }
    void OnBoneAnimFinish(string type, DragonBones.EventObject eventObject)
    {
        if (eventObject.animationState.name == "Hit")
        {
            Destroy(this.gameObject);
            //播放击中音效
            MessageCenter.DispatchMessage("MosquitoDie");
        }
    }
    private void OnMouseDown()
    {
        // Each click costs one life, so the default of 3 takes three hits. Clicks made during the
        // Hit animation are ignored, so it plays to its end.
        if (Life <= 0)
            return;
        Life -= 1;
        if(Life <= 0)
        {
            //死掉
            _bone.animation.Play("Hit", 1);
        }
        else
        {
            transform.DOShakeScale(0.2f, 1, 10, 90, true);
        }
        //这里打音效
        Debug.Log("打蚊子音效");
        Singleton<AudioManager>.Instance.PlayEffect("拍打");
    }
    void RandomPos()
    {
        var scale = transform.localScale;
        var x = Random.Range(-8f, 8f);
        var y = Random.Range(-4.5f, 4.5f);
        _targetPos = new Vector2(x, y);
        // The sign of the x scale sets the facing while keeping its size: a target to the right
        // gives a negative x scale.
        if ((_targetPos.x - transform.position.x) > 0)
        {
            scale.x = -Mathf.Abs(scale.x);
        }
        else
        {
            scale.x = Mathf.Abs(scale.x);
        }
        transform.localScale = scale;
    }
}
