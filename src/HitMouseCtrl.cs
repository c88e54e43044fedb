/*
 * One mole instance. On Start it plays its Show clip once. Clicking it disables its collider and
 * plays Hit with two timed sounds. When either clip completes, it sends its PosIndex through
 * "ShowMouse", tagged "Hit" only for a struck mole, and then destroys itself.
 */
using UnityEngine;
using DragonBones;

public class HitMouseCtrl : MonoBehaviour {

    /// <summary>
    /// Index into the manager's spawn positions, set right after instantiation; it is sent back so
    /// that slot can be freed.
    /// </summary>
    public int PosIndex;
    private UnityArmatureComponent _bone;

    private void OnMouseDown()
    {
        // Turning the collider off keeps a second click on the same mole from restarting Hit.
        GetComponent<Collider2D>().enabled = false;
        _bone.animation.Play("Hit", 1);
        Debug.Log("打地鼠音效");
        AudioManager.Instance.PlayEffect("打中地鼠", false);
        WaitToDoSomething.Instance.WaitForTimeToDo(0.3f, () => {
            Debug.Log("地鼠被打后音效");
            AudioManager.Instance.PlayEffect("老鼠被打后", false);
        });
    }

    void Start()
    {
        _bone = GetComponentInChildren<UnityArmatureComponent>();
        _bone.AddDBEventListener(DragonBones.EventObject.COMPLETE, OnBoneAnimFinish);
        _bone.animation.Play("Show", 1);
    }

    private void OnBoneAnimFinish(string type, EventObject eo)
    {
        if (eo.animationState.name == "Show")
        {
            MessageCenter.DispatchMessage("ShowMouse", new MessageEntity(null, PosIndex));
        }
        if (eo.animationState.name == "Hit")
        {
            MessageCenter.DispatchMessage("ShowMouse", new MessageEntity("Hit", PosIndex));
        }
        Destroy(this.gameObject);
    }
}
