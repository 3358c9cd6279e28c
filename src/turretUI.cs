/*
 * Drives a tower's upgrade panel: each frame it copies range, fire rate and health from the Tower
 * on this object or a parent into a health bar and two labels, and closes the panel on a left
 * click that lands off the UI or on some other collider. UpgradeTurret and UpgradeLaser check the
 * economy's Energy and Metal against the tower's baseline costs times a tier multiplier, deduct
 * the cost, set which upgrade buttons can be pressed next, and then pass the same index to the
 * Tower. A failed check does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class turretUI : MonoBehaviour
{
    [Header("Links")]
    public GroundPlacementController economy;

    /// <summary>
    /// Tower this panel reports on and upgrades, found once in Start.
    /// </summary>
    Tower parentTurretScript;

    public GameObject localUI;

    public Image healthBar;

    public Text rangeText;
    public Text rateText;

    [Header("Buttons")]
    public Button damage;
    public Button rateOfFire;
    public Button range;
    public Button missles;
    public Button minigun;
    public Button sniper;
    public Button emp;
    public Button slow;
    public Button branch;
    public Button overCharge;

    [Header("Variables")]

    public float rangeShow;
    public float rateShow;
    public float healthShow;
    public float maxHealthShow;

    private void Start()
    {
        parentTurretScript = GetComponentInParent<Tower>();

        // Replaces any economy set in the Inspector with the GroundPlacementController on the
        // object named GameMaster.
        economy = GameObject.Find("GameMaster").GetComponent<GroundPlacementController>();
    }

    void Update()
    {
        rangeShow = parentTurretScript.range;
        rateShow = parentTurretScript.fireRate;
        healthShow = parentTurretScript.health;
        maxHealthShow = parentTurretScript.startHealth;

        // Health over starting health: 40 of 100 fills 0.4 of the bar.
        healthBar.fillAmount = healthShow / maxHealthShow;

        rangeText.text = "Range: " + rangeShow.ToString();
        // Values are shown as they are, so after a range upgrade from 15 the label reads Range:
        // 22.5.
        rateText.text = "Fire Rate: " + rateShow.ToString();

        if (Input.GetMouseButtonDown(0))
        {
            // A click not over any UI element closes the panel; the early return skips the
            // raycast.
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
                // A click over UI that also hits a collider other than this panel or its tower
                // closes the panel; a miss, or a hit on either of those, keeps it open.
                if(hit.collider.gameObject != gameObject && hit.collider.gameObject != parentTurretScript.gameObject)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Costs scale with the tier: index 1 costs one baseline of each resource, 2 and 3 twice, 4 to
    /// 6 four times. With baselines of 1 metal and 1 energy, index 2 needs and removes 2 of each.
    /// Each branch checks both resources before deducting, so a short balance changes nothing.
    /// </summary>
    public void UpgradeTurret(int i)
    {
        if(i == 1 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy && economy.Metal>= parentTurretScript.TowerUpgradeBaselineMetal)
        {
            // The first upgrade locks its own button and opens the two second-tier buttons.
            damage.interactable = false;
            range.interactable = true;
            rateOfFire.interactable = true;

            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal;


            // Forwarded only after payment, so the Tower applies only paid upgrades.
            parentTurretScript.UpgradeTurret(i);
        }

        if ( i == 2  && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 2 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 2)
        {
            // Either second-tier choice locks both second-tier buttons; this one opens the sniper
            // and missile options, while index 3 opens missiles and minigun.
            range.interactable = false;
            rateOfFire.interactable = false;
            sniper.interactable = true;
            missles.interactable = true;

            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 2;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 2;

            parentTurretScript.UpgradeTurret(i);
        }

        if(i == 3 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 2 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 2)
        {
            range.interactable = false;
            rateOfFire.interactable = false;
            missles.interactable = true;
            minigun.interactable = true;

            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 2;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 2;

            parentTurretScript.UpgradeTurret(i);
        }

        // Begin Tier 3

        if(i == 4 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 4 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 4)
        {
            // Third-tier choices only pay and forward; the Tower then replaces itself with a new
            // prefab, so no buttons are changed here.
            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 4;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 4;

            parentTurretScript.UpgradeTurret(i);
        }

        if (i == 5 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 4 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 4)
        {
            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 4;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 4;

            parentTurretScript.UpgradeTurret(i);
        }

        if (i == 6 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 4 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 4)
        {
            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 4;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 4;

            parentTurretScript.UpgradeTurret(i);
        }
    }

    /// <summary>
    /// Laser costs: index 1 one baseline, 2 and 3 twice, 4 four times, 5 and 6 five times; e.g. a
    /// baseline of 2 energy makes index 5 cost 10 energy.
    /// </summary>
    public void UpgradeLaser(int i)
    {
        // Tier 1
        if(i == 1 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal)
        {
            // The range upgrade locks its button and opens the damage and EMP buttons.
            range.interactable = false;
            damage.interactable = true;
            emp.interactable = true;
            
            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal;

            parentTurretScript.UpgradeLaser(i);
        }

        //Tier 2 Start

        if (i == 2 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 2 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 2)
        {
            // Indices 2 and 3 both lock the damage and EMP buttons and open slow, so through the
            // buttons only one of the two is bought.
            damage.interactable = false;
            emp.interactable = false;
            slow.interactable = true;


            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 2;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 2;

            parentTurretScript.UpgradeLaser(i);
        }

        if (i == 3 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 2 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 2)
        {
            emp.interactable = false;
            damage.interactable = false;
            slow.interactable = true;

            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 2;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 2;

            parentTurretScript.UpgradeLaser(i);
        }

        //Tier 2 End

        if (i == 4 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 4 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 4)
        {
            // Slow locks its button and opens the two final choices.
            slow.interactable = false;
            branch.interactable = true;
            overCharge.interactable = true;

            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 4;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 4;

            parentTurretScript.UpgradeLaser(i);
        }

        if (i == 5 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 5 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 5)
        {
            // Either final choice locks both final buttons, which ends the laser's upgrade path.
            branch.interactable = false;
            overCharge.interactable = false;

            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 5;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 5;

            parentTurretScript.UpgradeLaser(i);
        }

        if (i == 6 && economy.Energy >= parentTurretScript.TowerUpgradeBaselineEnergy * 5 && economy.Metal >= parentTurretScript.TowerUpgradeBaselineMetal * 5)
        {
            branch.interactable = false;
            overCharge.interactable = false;

            economy.Energy -= parentTurretScript.TowerUpgradeBaselineEnergy * 5;
            economy.Metal -= parentTurretScript.TowerUpgradeBaselineMetal * 5;

            parentTurretScript.UpgradeLaser(i);
        }
    }
}
