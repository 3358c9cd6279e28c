/*
 * Hands a Rigidbody to a FauxGravityAttractor each physics step instead of using Unity gravity.
 * Rotation is frozen on the Rigidbody so collisions cannot spin the body, which leaves orientation
 * to the attractor's direct rotation changes.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class FauxGravityBody : MonoBehaviour
{
    public FauxGravityAttractor attractor;
    private Transform myTransform;

    void Awake()
    {
        GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation;
        GetComponent<Rigidbody> ().useGravity = false;
        myTransform = transform;
    }

    // Update is called once per fixed framerate frame
    void FixedUpdate ()
    {
        attractor.Attract (myTransform);
    }
}
