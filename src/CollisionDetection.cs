using UnityEngine;

public class CollisionDetection : MonoBehaviour
{
    /// <summary>
    /// Set while a Turret or ResourceGain collider overlaps; it clears once the last of them has
    /// left.
    /// </summary>
    public bool touching;
    int overlaps;
    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Turret") || collider.CompareTag("ResourceGain"))
        {
            overlaps++;
            touching = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("Turret") || collider.CompareTag("ResourceGain"))
        {
            touching = --overlaps > 0;
        }
    }
}
