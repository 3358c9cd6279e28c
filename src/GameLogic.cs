/*
 * Holds the planet's health and the first-enemy-of-each-kind flags that Enemy reads and clears.
 * Damage lowers health, clamps it at zero, shows the game-over object and loads MovieScene three
 * seconds later. The health text is refreshed on every hit.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLogic : MonoBehaviour
{
    public float startingHealth = 10;
    public Text healthText;
    public GameObject gameOver;

    public bool firstNormalEnemy = true;
    public bool firstHeavyEnemy = true;
    public bool firstBomberEnemy = true;
    public bool firstLightEnemy = true;

    private float health;

    // Start is called before the first frame update
    void Start()
    {
        health = startingHealth;
        healthText.text = "Planet Health: " + health.ToString();
    }

    public void Damage(int i)
    {
        health -= i;

        if (health <= 0)
        {
            health = 0;
            gameOver.SetActive(true);
            // Death is invoked by name, so it must stay a method called Death on this component.
            Invoke("Death", 3);
        }

        healthText.text = "Planet Health: " + health.ToString();
    }

    private void Death() 
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("MovieScene");
    }
}
