/*
 * Adds feedback on top of MoveToTarget_Base's trigger handling. Touching its own Target fades in
 * that object's first child sprite over one second and plays a placement effect. Touching any
 * other object tagged "PosCol" plays one of two random voice lines and a failure effect.
 */
using DG.Tweening;
using UnityEngine;

public class MingZiTieCtrl : MoveToTarget_Base
{
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        if (collision.gameObject ==Target)
        {
            collision.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(1, 1);

            Singleton<AudioManager>.Instance.PlayEffect("放置标签");
        }
        else if (collision.gameObject.tag == "PosCol")
        {
            Debug.Log("名字贴提示音2 3");
            int randNum = Random.Range(0, 2);

            if (randNum == 0)
            {
                VoiceManager.Instance.PlayVoices("名字贴2");
            }
            else
            {
                VoiceManager.Instance.PlayVoices("名字贴3");
            }
            Debug.Log("放置名字贴错误音效");
            Singleton<AudioManager>.Instance.PlayEffect("失败");
        }
    }
}
