/*
 * Makes a falling object bounce off colliders tagged Player and removes it when it touches one
 * tagged Wall. Each contact with the player, on enter and on every stay frame, slows its fall and
 * pushes it away.
 */
using UnityEngine;

/// <summary>
/// 掉落物体的控制脚本
/// </summary>
public class FallingItemCtrl : MonoBehaviour
{
    public float GravityScale = 1f;
    public float HitGravityScale = 0.2f;
    public float Force = 130f;

    private void Start()
    {
        GetComponent<Rigidbody2D>().gravityScale = GravityScale;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            AddObjForce(collision);
        }
        else if (collision.gameObject.tag == "Wall")
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            AddObjForce(collision);
        }
    }

    /// <summary>
    /// 给物体添加力
    /// </summary>
    /// <param name="collision"></param>
    private void AddObjForce(Collision2D collision)
    {
        gameObject.GetComponent<Rigidbody2D>().Sleep();
        gameObject.GetComponent<Rigidbody2D>().gravityScale = HitGravityScale;
        // The offset is not normalized, so the push grows with distance: an offset of (0, 0.5)
        // with Force 130 gives a force of (0, 65).
        Vector3 dir = gameObject.transform.position - collision.transform.position;
        gameObject.GetComponent<Rigidbody2D>().AddForce(dir * Force);
    }
}
