/*
 * Charges a building's Energy and Metal cost to the GameMaster's GroundPlacementController when
 * the building is created. It also adds the building's per-second gains to that controller's
 * totals, which the controller's one-second ticks then credit.
 */
using UnityEngine;

public class BuildingScript : MonoBehaviour
{
    private GameObject GameMasterInWorld;
    private GroundPlacementController economy;

    public int MetalCost;
    public int EnergyCost;
    public int EnergyGainPerSecond;
    public int MetalGainPerSecond;
    
    private void Awake()
    {
        GameMasterInWorld = GameObject.Find("GameMaster");
        economy = GameMasterInWorld.GetComponent<GroundPlacementController>();

        // Costs are subtracted here without a check; GroundPlacementController only instantiates
        // the real prefab after its own affordability check has passed.
        economy.Energy -= EnergyCost;
        economy.Metal -= MetalCost;

        // The building's gain is added to the controller's gain per second.
        economy.EnergyGainPerSecond += EnergyGainPerSecond;
        economy.MetalGainPerSecond += MetalGainPerSecond;
    }


}
