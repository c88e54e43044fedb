/*
 * A draggable tool that, once dropped onto one of its targets, hides itself and disables that
 * target's collider. It then steps the target's DragonBones armature through AnimNames, starting
 * each clip when the previous one completes. After the last clip the tool reappears and can be
 * dragged again. The fourth full sequence ends the level and loads the next scene.
 */
using UnityEngine;
using DragonBones;

public class DigPotatoCtrl : ItemCtrlBase
{
    public string[] AnimNames;

    private UnityArmatureComponent _targetBone;
    /// <summary>
    /// Position in AnimNames of the clip now playing on the target; it goes back to 0 after each
    /// full sequence.
    /// </summary>
    private int _index;
    /// <summary>
    /// Number of full sequences finished; reaching 4 ends the level.
    /// </summary>
    private int _count;

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        for (int i = 0; i < Targets.Length; i++)
        {
            if (collision.gameObject == Targets[i])
            {
                Targets[i].GetComponent<Collider2D>().enabled = false;
                _isCanMove = false;
                gameObject.SetActive(false);
                transform.position = _originPos;
                _targetBone = collision.GetComponent<UnityArmatureComponent>();
                _targetBone.AddDBEventListener(DragonBones.EventObject.COMPLETE, OnBoneAnimFinish);
                _targetBone.animation.Play(AnimNames[_index], 1);
                Debug.Log("挖土豆音效");
                AudioManager.Instance.PlayEffect("挖1", false);
            }
        }
    }

    private void OnBoneAnimFinish(string type, EventObject eventObject)
    {
        // The final clip's completion lands here. For example, with three names the completions at
        // index 0 and 1 advance the chain, and the completion at index 2 finishes the sequence.
        if (_index >= AnimNames.Length - 1)
        {
            gameObject.SetActive(true);
            _isCanMove = true;
            _index = 0;
            _count++;
            if (_count >= 4)
            {
                Debug.Log("完成挖土豆");
                MessageCenter.DispatchMessage("ShowGameOverEffect");
                SceneMgr.Instance.LoadNextScene("土豆分类", true);
            }
            return;
        }
        if (eventObject.animationState.name == AnimNames[_index])
        {
            _index++;
            _targetBone.animation.Play(AnimNames[_index], 1);
            // The dig sound plays for every clip in the chain except the last one.
            if (_index < AnimNames.Length - 1)
            {
                Debug.Log("挖土豆音效");
                AudioManager.Instance.PlayEffect("挖1", false);
            }
        }
    }
}
