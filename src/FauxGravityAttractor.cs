/*
 * Applies a spherical pseudo-gravity to one body per call. The body is pushed along the line
 * through this object's centre, inward while gravity is negative, and its up axis is slerped
 * toward the outward direction. The slerp factor is 50 times the fixed step, so at a 0.02 s step
 * it reaches 1 and aligns the body fully each physics step. GravityUp keeps the outward direction
 * of the last body attracted.
 */
using UnityEngine;

public class FauxGravityAttractor : MonoBehaviour
{
    public float gravity = -10f;
    public Vector3 GravityUp;
    public void Attract (Transform body)
    {
        Vector3 gravUp = (body.position - transform.position).normalized;
        GravityUp = gravUp;
        Vector3 localUp = body.up;
        body.GetComponent<Rigidbody>().AddForce(gravUp * gravity);

        Quaternion targetRotation = Quaternion.FromToRotation(localUp, gravUp) * body.rotation;
        body.rotation = Quaternion.Slerp(body.rotation, targetRotation, 50 * Time.fixedDeltaTime);
    }
}
