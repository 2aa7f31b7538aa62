using UnityEngine;

public class ConnectionLine : MonoBehaviour
{
    public Vector3 start;
    public Vector3 end;

    // The line's sprite is one unit long along x: it is stretched and turned to span the road.
    public void Draw(Vector3 from, Vector3 to)
    {
        start = from;
        end = to;
        Vector3 road = to - from;
        transform.position = (from + to) / 2f;
        transform.rotation = Quaternion.Euler(0f, 0f, (float)System.Math.Atan2(road.y, road.x) * Mathf.Rad2Deg);
        transform.localScale = new Vector3(road.magnitude, transform.localScale.y, transform.localScale.z);
    }
}
