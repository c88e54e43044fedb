/*
 * A reward item that stops its Rigidbody2D on touching an object tagged "Player", then moves and
 * shrinks to the shield or shockwave button over one second. It then broadcasts "GET_REWARD" keyed
 * "Shield" or "ShockWave" and destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class RewardCtrl : MonoBehaviour
{
    /// <summary>
    /// true是护盾，false是震波
    /// </summary>
    public bool IsShield;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            this.GetComponent<Rigidbody2D>().Sleep();
            Transform tran = null;
            if (IsShield)
            {
                // The buttons are found by object name, so they must be named exactly btnShield
                // and btnShockWave.
                tran = GameObject.Find("btnShield").transform;
            }
            else
            {
                tran = GameObject.Find("btnShockWave").transform;
            }
            transform.DOMove(tran.position, 1).onComplete = OnMoveComplete;
            transform.DOScale(0, 1);
        }
    }
    void OnMoveComplete()
    {
        var str = "";
        if (IsShield)
        {
            str = "Shield";
        }
        else
        {
            str = "ShockWave";
        }
        MessageCenter.DispatchMessage("GET_REWARD", new MessageEntity(str));
        Destroy(this.gameObject);
    }
}
