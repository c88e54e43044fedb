/*
 * Plays a plant's growth on its DragonBones armature in two stages driven by "SeedGrownUp". Stage
 * "One" runs the AnimNames chain, and stage "Two" switches to AnimNames2 from its start. Each
 * clip's completion plays the next clip of the active list. When the last clip completes, it sends
 * "PotatoesGrownUp" and enables the collider.
 */
using UnityEngine;
using DragonBones;

public class SeedGrownUp : MonoBehaviour
{
    public string[] AnimNames;
    public string[] AnimNames2;
    private UnityArmatureComponent _bone;
    private int _index;
    private string[] _animNames;

    private void Awake()
    {
        MessageCenter.AddMsgListener("SeedGrownUp", OnSeedGrownUp);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("SeedGrownUp", OnSeedGrownUp);
    }

    private void Start()
    {
        // Copy of AnimNames used as the active list until stage Two replaces it.
        _animNames = new string[AnimNames.Length];
        System.Array.Copy(AnimNames, _animNames, AnimNames.Length);
        _bone = GetComponent<UnityArmatureComponent>();
        _bone.AddDBEventListener(DragonBones.EventObject.COMPLETE, OnBoneAnimFinish);
    }

    private void OnSeedGrownUp(MessageEntity msgEntity)
    {
        if (msgEntity.Key == "One")
        {
            _bone.animation.Play(AnimNames[_index], 1);
        }else if (msgEntity.Key == "Two")
        {
            _index = 0;
            _animNames = AnimNames2;
            _bone.animation.Play(AnimNames2[_index], 1);
        }
    }

    private void OnBoneAnimFinish(string type, EventObject eventObject)
    {
        // Example: with three names, completions at index 0 and 1 advance the chain, and the
        // completion at index 2 ends the stage.
        if (_index >= _animNames.Length - 1)
        {
            MessageCenter.DispatchMessage("PotatoesGrownUp");
            GetComponent<Collider2D>().enabled = true;
            return;
        }
        if (eventObject.animationState.name == _animNames[_index])
        {
            _index++;
            _bone.animation.Play(_animNames[_index], 1);
            // The growth sound plays on odd indices, that is, when the second, fourth and later
            // even-numbered clips start.
            if (_index % 2 != 0)
            {
                Debug.Log("土豆成长音效");
                AudioManager.Instance.PlayEffect("长大一个级别");
            }
        }
    }
}
