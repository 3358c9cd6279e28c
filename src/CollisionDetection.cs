using UnityEngine;

public class CollisionDetection : MonoBehaviour
{
    /// <summary>
    /// Set while a Turret or ResourceGain trigger overlaps; the exit of any one such collider
    /// clears it, even if another still overlaps.
    /// </summary>
    public bool touching;
    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Turret") || collider.CompareTag("ResourceGain"))
        {
            touching = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("Turret") || collider.CompareTag("ResourceGain"))
        {
            touching = false;
        }
    }
}
