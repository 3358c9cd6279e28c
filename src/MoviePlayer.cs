using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using FMODUnity;

/// <summary>
/// Plays the intro clip on the first left click and loads MainEport when the clip ends or on a
/// second click.
/// </summary>
public class MoviePlayer : MonoBehaviour
{
    GameObject MainCamera;

    public Scene MainEport;

    bool once = true;

    FMOD.Studio.EventInstance videoSound;
    public VideoPlayer videoPlayer;

    // Start is called before the first frame update
    void Start()
    {
        // Find the main camera
        MainCamera = GameObject.Find("Main Camera");

        // Works only if this property is set to false
        videoPlayer.playOnAwake = false;

        // Load the sound into FMOD
        videoSound = RuntimeManager.CreateInstance("event:/Video");

        // Assign the sound to the main camera of the scene
        RuntimeManager.AttachInstanceToGameObject(videoSound, MainCamera.GetComponent<Transform>(), MainCamera.GetComponent<Rigidbody>());

        // Render mode : CameraNearPlane
        videoPlayer.renderMode = VideoRenderMode.CameraNearPlane;
        // Prepare the video clip
        videoPlayer.Prepare();

        // Detect when the video player is done and the clip ends
        videoPlayer.loopPointReached += EndReached;

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && videoPlayer.isPrepared)
        {
            clicks++;
            if (clicks == 1)
            {
                // When the player clicks on the mouse button we start the movie
                PlayMovie();
            }
            if (clicks == 2)
            {
                // A second click skips the movie and loads the main scene
                SceneManager.LoadScene("MainEport", LoadSceneMode.Single);
            }

        }
    }

    /// <summary>
    /// Starts the FMOD event and the clip together so sound and picture stay in step. Does nothing
    /// until Prepare has finished.
    /// </summary>
    void PlayMovie()
    {
        // Wait for the player to prepare the video
        if (videoPlayer.isPrepared)
        {
            // Play the sound linked to the Video Clip
            videoSound.start();

            // Play the video
            videoPlayer.Play();
        }
    }

    void EndReached(VideoPlayer vp)
    {
        // Single mode unloads the movie scene along with this component.
        SceneManager.LoadScene("MainEport", LoadSceneMode.Single);
    }

    void OnDestroy()
    {
        // The movie's sound ends with the movie scene, whether the clip ended or was skipped.
        videoSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        videoSound.release();
    }

    /// <summary>
    /// Counts left clicks once the clip is prepared. Only the first and second clicks have an
    /// effect; later ones do nothing.
    /// </summary>
    private int clicks;



}
