/*
 * On release, a tapped toy plays its walk animation and tweens to x 15 over 3 seconds if IsCar,
 * otherwise 6. It also plays a matching voice and the base class's AudioEffect. When the walk ends
 * the toy is hidden, and only cars dispatch "FinishOne", which ShouShiMgr counts.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class ToyCtrl : MoveToTarget_Base
{
    /// <summary>
    /// Looked up in children after base.Start, so the armature can live on a child object.
    /// </summary>
    private UnityArmatureComponent _bone;
    public bool IsCar;
    protected override void Start()
    {
        base.Start();
        _bone = GetComponentInChildren<UnityArmatureComponent>();
    }
    /// <summary>
    /// This replaces the base release handling and never calls base.OnMouseUp.
    /// </summary>
    protected override void OnMouseUp()
    {
        // A toy already walking away ignores further taps.
        if (!_isCanMove)
        {
            return;
        }
        _isCanMove = false;

        _bone.animation.Play("Walk",-1);
        if (IsCar)
        {
            transform.DOMoveX(15, 3).onComplete = OnMoveComplete;
        }
        else
        {
            transform.DOMoveX(15, 6).onComplete = OnMoveComplete;
        }

        Debug.Log("选择到玩具的音效");

        Debug.Log("整理书包语音提示2 3");
        if (IsCar)
        {
            VoiceManager.Instance.PlayVoices("整理书包2");
        }
        else
        {
            VoiceManager.Instance.PlayVoices("整理书包3");
        }
        
        Debug.Log("玩具音效");
        Singleton<AudioManager>.Instance.PlayEffect(AudioEffect);
    }

    private void OnMoveComplete()
    {
        gameObject.SetActive(false);
        if (IsCar)
        {
            MessageCenter.DispatchMessage("FinishOne");
        }
    }
}
