using UnityEngine;

public class TestMove : MonoBehaviour
{
    public Transform ResetPoint;
    public Transform OriginPoint;
    void Update()
    {
        // Moves right at 10 units per second; ResetPoint must lie on that path within 0.1 or it
        // never wraps.
        transform.Translate(Vector3.right*Time.deltaTime*10);

        if (Vector3.Distance(transform.position, ResetPoint.position) < 0.1f)
        {
            transform.position = OriginPoint.position;
        }
    }
}
