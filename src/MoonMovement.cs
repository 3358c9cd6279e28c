using UnityEngine;

public class MoonMovement : MonoBehaviour
{
    /// <summary>
    /// Degrees per second of orbit around the world origin, about its own up axis.
    /// </summary>
    public float TurnSpeed;
    // Update is called once per frame
    void Update()
    {
        // updates position to move the character properly
        transform.RotateAround(Vector3.zero, transform.up, Time.deltaTime * TurnSpeed);
    }
}
