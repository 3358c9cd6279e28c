using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tracks what the last left click picked. Each frame, Select reads the turret, resource and player
/// flags from the click, then playerSelect has the last word on the player flag.
/// </summary>
public class SelectionManager : MonoBehaviour
{
    public BuildingSelect buildingselect;
    public bool playerSelected;
    public bool turretSelected;
    public bool resourceSelected;
    public GameObject currentObject;

    string turretTag = "Turret";
    string resourceTag = "ResourceGain";
    string playerTag = "Player";

    private void Update()
    {
        // Reset at the start of every frame, before the click is read.
        currentObject = null;

        Select();
        playerSelect();
    }

    
    public void playerSelect()
    {

        if (Input.GetMouseButtonDown(0))
        {
            // Make a raycast from the camera going towards the mouseposition
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // The inverted mask lets clicks pass through the force layers, so a player behind a
            // field can still be picked.
            LayerMask Force = LayerMask.GetMask("ForcePlayer", "ForceLayer");

            // Create a raycast variable that stores the information of the raycast collision
            RaycastHit hit;

            // if the raycast connects then we read all these if statements
            if (Physics.Raycast(ray, out hit, 500.0f, ~Force))
            {
                // Any hit other than the player clears the selection. A click that hits nothing
                // leaves it as it was.
                if (hit.collider.CompareTag(playerTag))
                {
                    playerSelected = true;
                }
                else
                {
                    playerSelected = false;
                }
            }
        }


    }

    /// <summary>
    /// Picks a turret, resource or player from one left click. Each flag is cleared when the hit
    /// object lacks its tag, so at most one ends up set.
    /// </summary>
    void Select()
    {

        // Escape is read while held, so the flags stay cleared for as long as the key is down.
        if (Input.GetKey(KeyCode.Escape))
        {
            turretSelected = false;
            resourceSelected = false;
            playerSelected = false;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Make a raycast from the camera going towards the mouseposition
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Create a raycast variable that stores the information of the raycast collision
            RaycastHit hit;
            // if the raycast connects then we read all these if statements
            if(Physics.Raycast(ray, out hit, 500.0f))
            {
                // This ray has no layer mask, so the force layers block it.
                if (hit.collider.CompareTag(turretTag))
                {
                    //Selects game object
                    currentObject = hit.collider.gameObject;
                    //Sets building select script to the currentObject
                    buildingselect.currentBuilding = currentObject;
                    //Bool for if object is selected
                    turretSelected = true;
                }
                else
                {
                    turretSelected = false;
                }
                //Same thing, but with resources
                if (hit.collider.CompareTag(resourceTag))
                {
                    currentObject = hit.collider.gameObject;
                    buildingselect.currentBuilding = currentObject;
                    resourceSelected = true;
                }
                else
                {
                    resourceSelected = false;
                }
                if (hit.collider.CompareTag(playerTag))
                {
                    playerSelected = true;
                }
                else
                {
                    playerSelected = false;
                }
            }
            //Lets you unselect buildings by clicking something else
            else
            {
                // A miss over UI keeps the building selection so its buttons can still be used.
                // The player flag is kept either way.
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    turretSelected = false;
                    resourceSelected = false;
                }
            }
        }
    }
}
