/*
 * Orbits the camera around a target while the right mouse button is dragged, and zooms it along
 * its view line with the scroll wheel, keeping the distance between min and max. Start creates and
 * starts an FMOD soundtrack event attached to the camera and looks up the event's Distance
 * parameter. Each zoom step updates that parameter, and OnDestroy stops and releases the event.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class CameraMovement : MonoBehaviour
{
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private Transform target;
    [SerializeField]
    private float distanceToTarget = 150f;

    public float min = 80f;
    public float max = 200f;
    public float scrollSpeed = 10f;

    private Vector3 previousPosition;

    EventInstance soundtrack;
    EventDescription soundtrackDescription;
    PARAMETER_DESCRIPTION distanceDiscription;
    PARAMETER_ID distance;

    void Start()
    {
        soundtrack = RuntimeManager.CreateInstance("event:/Emerald Rush");
        RuntimeManager.AttachInstanceToGameObject(soundtrack, cam.GetComponent<Transform>(), cam.GetComponent<Rigidbody>()); // *By passing in the Rigibody, you let FMOD use the position, velocity and orientation of the GameObject for 3D sounds automatically.
        soundtrack.start();

        soundtrackDescription = RuntimeManager.GetEventDescription("event:/Emerald Rush");
        // The parameter id is fetched once by name so that Update can set it by id.
        soundtrackDescription.getParameterDescriptionByName("Distance", out distanceDiscription);
        distance = distanceDiscription.id;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            // The press frame only records the start point; rotation happens on the following held
            // frames.
            previousPosition = cam.ScreenToViewportPoint(Input.mousePosition);
        }
        else if(Input.GetMouseButton(1))
        {
            Vector3 newPosition = cam.ScreenToViewportPoint(Input.mousePosition);
            Vector3 rotateBy = previousPosition - newPosition;

            // Viewport coordinates run from 0 to 1, so a drag across the full screen width turns
            // the camera 180 degrees.
            float rotateHorizontal = -rotateBy.x * 180;
            float rotateVertical = rotateBy.y * 180;

            // The pose is rebuilt from the target each time: snap to the target, rotate, then back
            // off by distanceToTarget along the camera's own back axis. This keeps the distance
            // fixed whatever the rotation.
            cam.transform.position = target.position;
            cam.transform.Rotate(Vector3.right, rotateVertical);
            cam.transform.Rotate(Vector3.up, rotateHorizontal, Space.World);
            cam.transform.Translate(new Vector3(0, 0, -distanceToTarget));

            previousPosition = newPosition;
        }

        if(Input.mouseScrollDelta.y != 0)
        {
            // Zoom runs only while the distance is in range, so a serialized start value outside
            // min and max would leave zoom disabled.
            if (distanceToTarget >= min && distanceToTarget <= max)
            {
                // Stepping forward by the old distance puts the camera on the target, and the
                // later Translate steps back by the new one. For example, 150 with one notch up at
                // speed 10 gives 140.
                cam.transform.Translate(new Vector3(0, 0, distanceToTarget));

                distanceToTarget -= Input.mouseScrollDelta.y * scrollSpeed;

                if(distanceToTarget < min)
                {
                    distanceToTarget = min;
                }
                if (distanceToTarget > max)
                {
                    distanceToTarget = max;
                }

                cam.transform.Translate(new Vector3(0, 0, -distanceToTarget));

                soundtrack.setParameterByID(distance, distanceToTarget);
            }
        }
    }

    public void PlaySoundtrack()
    {
        soundtrack.start();
    }

    void OnDestroy()
    {
        // The soundtrack belongs to this scene's camera and stops when a scene load removes it.
        soundtrack.stop(STOP_MODE.ALLOWFADEOUT);
        soundtrack.release();
    }
}
