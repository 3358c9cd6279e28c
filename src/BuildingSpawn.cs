/*
 * Passes a chosen index to the placement controller as its current prefab index.
 */
using UnityEngine;

public class BuildingSpawn : MonoBehaviour
{
    public GroundPlacementController GroundPlacementController;

    public void SpawnBuilding(int i)
    {
        GroundPlacementController.currentPrefabIndex = i;
    }
}
