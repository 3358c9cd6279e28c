/*
 * Drives the selection info panels and the build-menu tooltips from flags on a SelectionManager.
 * Each frame the player check runs first, then the turret and resource checks run only when a
 * building is set. Because each check hides the other panels, the last check whose flag is set
 * wins. The turret panel reads range, fire rate and health from the building's Tower, and the
 * resource panel reads gains from its BuildingScript. Each tooltip method shows or hides one
 * tooltip object, after Start has hidden all five.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingSelect : MonoBehaviour
{
    public SelectionManager selectionManager;
    public BuildingScript buildingScript;
    public Image healthBar;
    public bool turretDied;

    public GameObject SolarTip;
    public GameObject MineTip;
    public GameObject TurretTip;
    public GameObject ShieldTip;
    public GameObject LaserTip;

    public float rangeShow;
    public float rateShow;
    public float healthShow;
    public float maxHealthShow;
    public int resourceGain;

    public Text rangeText;
    public Text rateText;
    public Text gainText;

    public Tower tower;
    public GameObject currentBuilding;

    public GameObject ExtraScreenUI_turret;
    public GameObject ExtraScreenUI_resource;
    public GameObject ExtraScreenUI_player;

    public void Start()
    {
        ExtraScreenUI_turret.SetActive(false);
        ExtraScreenUI_resource.SetActive(false);
        ExtraScreenUI_player.SetActive(false);

        SolarTip.SetActive(false);
        MineTip.SetActive(false);
        TurretTip.SetActive(false);
        LaserTip.SetActive(false);
        ShieldTip.SetActive(false);
    }

    /// <summary>
    /// The player panel is handled even with no building, since it needs no component lookup.
    /// </summary>
    void Update()
    {
        CheckPlayer();

        // With no building, the turret and resource panels keep whatever active state they last
        // had.
        if (currentBuilding == null)
            return;

        CheckTurret();
        CheckResource();
    }
    
    void CheckTurret()
    {
        if(selectionManager.turretSelected == true)
        {
            // This local Tower hides the field of the same name, which stays unchanged.
            Tower tower = currentBuilding.GetComponent<Tower>();

            rangeShow = tower.range;
            rateShow = tower.fireRate;

            healthShow = tower.health;
            maxHealthShow = tower.startHealth;
            // The fill is current health over starting health, so 40 of 100 gives 0.4.
            healthBar.fillAmount = healthShow / maxHealthShow;

            ExtraScreenUI_turret.SetActive(true);
            ExtraScreenUI_resource.SetActive(false);
            ExtraScreenUI_player.SetActive(false);

            rangeText.text = "Range: " + rangeShow;
            rateText.text = "Fire Rate: " + rateShow;
        }
        if (selectionManager.turretSelected == false)
        {
            ExtraScreenUI_turret.SetActive(false);
        }
    }

    void CheckPlayer()
    {
        if (selectionManager.playerSelected == true)
        {
            ExtraScreenUI_player.SetActive(true);
            ExtraScreenUI_turret.SetActive(false);
            ExtraScreenUI_resource.SetActive(false);
        }
        if (selectionManager.playerSelected == false)
        {
            ExtraScreenUI_player.SetActive(false);
        }
    }
    void CheckResource()
    {
        if (selectionManager.resourceSelected == true)
        {
            BuildingScript buildingScript = currentBuilding.GetComponent<BuildingScript>();

            // Clearing turretSelected makes the next frame's CheckTurret hide the turret panel. In
            // this frame that panel may still be showing, because CheckTurret has already run.
            selectionManager.turretSelected = false;

            ExtraScreenUI_resource.SetActive(true);
            ExtraScreenUI_player.SetActive(false);

            // A building gains Energy or Metal, so the sum is the gain it has.
            resourceGain = buildingScript.EnergyGainPerSecond + buildingScript.MetalGainPerSecond;
            gainText.text = "Gain p/s: " + resourceGain;
        }
        if (selectionManager.resourceSelected == false)
        {
            ExtraScreenUI_resource.SetActive(false);
        }
    }

    public void ShowSolar()
    {
        SolarTip.SetActive(true);
    }

    public void HideSolar()
    {
        SolarTip.SetActive(false);
    }

    public void ShowMine()
    {
        MineTip.SetActive(true);
    }

    public void HideMine()
    {
        MineTip.SetActive(false);
    }

    public void ShowTurret()
    {
        TurretTip.SetActive(true);
    }

    public void HideTurret()
    {
        TurretTip.SetActive(false);
    }

    public void ShowLaser()
    {
        LaserTip.SetActive(true);
    }

    public void HideLaser()
    {
        LaserTip.SetActive(false);
    }

    public void ShowShield()
    {
        ShieldTip.SetActive(true);
    }

    public void HideShield()
    {
        ShieldTip.SetActive(false);
    }
}
