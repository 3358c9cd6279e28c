/*
 * Shows the health of the Enemy on this object or a parent as a filled bar, and hides its own
 * panel when a left click lands off the UI or hits a collider other than the panel or that enemy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnemyUI : MonoBehaviour
{
    public Image healthBar;
    Enemy parentEnemyScript;

    float maxHealthShow;
    float healthShow;

    // Start is called before the first frame update
    void Start()
    {
        parentEnemyScript = GetComponentInParent<Enemy>();
    }

    // Update is called once per frame
    void Update()
    {
        healthShow = parentEnemyScript.health;
        maxHealthShow = parentEnemyScript.startHealth;

        // Health over starting health, e.g. 25 of 100 fills a quarter of the bar.
        healthBar.fillAmount = healthShow / maxHealthShow;

        if (Input.GetMouseButtonDown(0))
        {
            // A click away from all UI hides the panel and skips the raycast below.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                gameObject.SetActive(false);
                return;
            }
            // Raycast from the mouse to the object
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 500.0f))
            {
                if (hit.collider.gameObject != gameObject && hit.collider.gameObject != parentEnemyScript.gameObject)
                {
                    gameObject.SetActive(false);
                }
            }
        }

    }
}
