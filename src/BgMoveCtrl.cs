/*
 * Scrolls a background strip right at 10 units per second unless braked. Once it passes
 * ResetPoint, it jumps back to OriginPoint, destroys its child props and dispatches "CreateItem"
 * with its own name so BgManager can repopulate it. The brake flag comes from "SetBrakeState"
 * messages.
 */
using UnityEngine;

public class BgMoveCtrl : MonoBehaviour
{

    public Transform ResetPoint;
    public Transform OriginPoint;
    private bool _isBrake;
    private int _count;

    void Awake()
    {
        MessageCenter.AddMsgListener("SetBrakeState", OnSetBrakeState);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("SetBrakeState", OnSetBrakeState);
    }

    private void OnSetBrakeState(MessageEntity msgEntity)
    {
        // The first Value entry must be a boxed bool, or this cast throws.
        _isBrake = (bool)msgEntity.Value[0];
    }

    void Update()
    {
        if (_isBrake)
        {
            return;
        }
        BgMove();
    }

    private void BgMove()
    {
        transform.Translate(Vector3.right * Time.deltaTime * 10);

        if (transform.position.x >= ResetPoint.position.x)
        {
            Debug.Log("接上背景");
            transform.position = OriginPoint.position;
            DestroyItem();
            MessageCenter.DispatchMessage("CreateItem", new MessageEntity(gameObject.name));
        }
    }

    private void DestroyItem()
    {
        if (transform.childCount > 0)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink inside
            // this loop and every child is reached.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
