using UnityEngine;

/// <summary>
/// The bombers' route: the child transforms of this object, in order. The first is where a
/// bomber starts.
/// </summary>
public class Waypoints : MonoBehaviour
{
    public static Transform[] points;

    void Awake()
    {
        points = new Transform[transform.childCount];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = transform.GetChild(i);
        }
    }
}
