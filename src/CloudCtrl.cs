using UnityEngine;

/// <summary>
/// 云朵的控制脚本
/// </summary>
public class CloudCtrl : MonoBehaviour
{
    /// <summary>
    /// 销毁云朵，释放资源
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Matched by object name, not tag, so renaming the bottom wall stops clouds from being
        // destroyed.
        if (collision.gameObject.name == "Wall4")
        {
            Destroy(gameObject);
        }
    }
}
