using UnityEngine;

public class Spawnpoint : MonoBehaviour
{
    /// <summary>
    /// Degrees per second used for both turns about the world origin.
    /// </summary>
    public float TurnSpeed;
    // Update is called once per frame
    void Update()
    {
        // updates position to move the character properly
        transform.RotateAround(Vector3.zero, Vector3.left, Time.deltaTime * TurnSpeed);
        transform.RotateAround(Vector3.zero, transform.up, Time.deltaTime * TurnSpeed);
    }
}
