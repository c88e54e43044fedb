using UnityEngine;

public class TestMove : MonoBehaviour
{
    public Transform ResetPoint;
    public Transform OriginPoint;
    void Update()
    {
        // Moves right at 10 units per second and wraps once it reaches ResetPoint's x.
        transform.Translate(Vector3.right*Time.deltaTime*10);

        if (transform.position.x >= ResetPoint.position.x)
        {
            transform.position = OriginPoint.position;
        }
    }
}
