using UnityEngine;

/// <summary>
/// 在添加时的位置左右来回移动
/// </summary>
public class LeftRightMove : MonoBehaviour
{
    public float Distance = 2f;
    public float Speed = 2f;

    private Vector3 _center;
    private float _timer;

    void Awake()
    {
        _center = transform.position;
    }

    void Update()
    {
        // Stops once the destination is sent back, or its slide home would never arrive.
        if (Game.Instance().destinationCanMove)
        {
            return;
        }
        _timer += Time.deltaTime;
        transform.position = _center + Vector3.right * (Mathf.Sin(_timer * Speed) * Distance);
    }
}
