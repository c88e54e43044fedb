/*
 * Waits until all child objects are gone, then broadcasts NEXT_ITEM and destroys itself; _isOver
 * keeps the broadcast from repeating.
 */
using UnityEngine;

/// <summary>
/// 掉落物体的父物体脚本，判断是否下一关
/// </summary>
public class FallingItemParent : MonoBehaviour
{
    private bool _isOver;
    private void Start()
    {
    }

    private void Update()
    {
        if (!_isOver)
        {
            if (transform.childCount <= 0)
            {
                _isOver = true;
                MessageCenter.DispatchMessage("NEXT_ITEM", null);
                Destroy(gameObject);
            }
        }
    }
}
