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
        transform.RotateAround(new Vector3(0, 0, 0), Vector3.left, Time.deltaTime * TurnSpeed);
        transform.RotateAround(new Vector3(0, 0, 0), transform.up, Time.deltaTime * TurnSpeed);
    }
}
