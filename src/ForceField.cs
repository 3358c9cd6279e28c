/*
 * Optionally follows a player and destroys colliding objects tagged Bomb by chance. The roll is
 * redrawn every frame with Random.Range(1, 100), an integer from 1 to 99, and a bomb is destroyed
 * when the roll exceeds odds. With odds 70 that means rolls 71 to 99, or 29 chances in 99.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForceField : MonoBehaviour
{
    private int RandomNumber;
    public int odds;

    public bool connectedToPlayer;
    public PlayerMovement player;


    void Update()
    {
        RandomNumber = UnityEngine.Random.Range(1, 100);

        if (connectedToPlayer == true)
        {
            transform.position = player.transform.position;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Bomb")
        {
            if (RandomNumber > odds)
            {
                Debug.Log("NotTodayMyFriend");
                Destroy(collision.gameObject);
            }
        }
    }
}
