/*
 * Toggles a pause panel with Escape, freezing game time by setting Time.timeScale to 0 and
 * restoring it to 1, while the static GameIsPaused flag records the state for any script.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene loads; Restart and MainMenu call Resume to reset it along with
    /// timeScale.
    /// </summary>
    public static bool GameIsPaused = false;

    public GameObject pauseMenuUI;
    
    void Start()
    {
        pauseMenuUI.SetActive(false);
    }
    
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameIsPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
      
        }

    }

    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        GameIsPaused = false;
    }

    public void Pause()
    {
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f;
        GameIsPaused = true;
    }

    //Restart current scene
    public void Restart()
    {
        SceneManager.LoadScene("MainEport", LoadSceneMode.Single);
        // LoadScene in Single mode finishes on a later frame, so Resume still runs here and
        // unfreezes time for the loaded scene.
        Resume();
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("MovieScene", LoadSceneMode.Single);
        Resume();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
