/*
 * Lets the player pick a building with a hotkey, shows a preview under the cursor and places the
 * real prefab on a left click. It also holds the Energy and Metal balances that buildings and
 * enemies change. The three prefab arrays are parallel and indexed by currentPrefabIndex; the
 * preview is the blueprint when ThePriceIsRight finds both costs affordable, and the redprint
 * otherwise. Each frame Update refreshes the balance text, rebuilds a missing preview, handles
 * hotkeys, and then moves, rotates and releases the preview in that order. Awake starts one-second
 * ticks that add the per-second gains.
 */
using UnityEngine;
using UnityEngine.UI;

public class GroundPlacementController : MonoBehaviour
{
    [SerializeField]
    public GameObject[] placeableObjectPrefabs;
    public GameObject[] placeableObjectBlueprints;
    public GameObject[] placeableObjectRedprints;
    [HideInInspector]
    public int currentPrefabIndex = -1;

    private GameObject currentPlaceableObject;

    /// <summary>
    /// Keys[i] selects index i, so Q, W, A, S and D pick entries 0 to 4.
    /// </summary>
    private static readonly KeyCode[] Keys = new KeyCode[]
    {
        KeyCode.Q, KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D
    };

    private float mouseWheelRotation;
    /// <summary>
    /// Placement raycasts hit only layer 8, while IsPointing uses no mask, so any collider counts
    /// there.
    /// </summary>
    int layerMask = 1 << 8;

    Transform wasHit;

    [Header("Economy")]
    public int Energy = 10;
    public int Metal = 10;

    public Text EnergyText;
    public Text MetalText;

    public int MetalGainPerSecond;
    public int EnergyGainPerSecond;

    void Awake()
    {
        InvokeRepeating("MetalGain", 0f, 1);
        InvokeRepeating("EnergyGain", 0f, 1);
    }

    private void Update()
    {
        EnergyText.text = "Energy: " + Energy;
        MetalText.text = "Metal: " + Metal;

        // Rebuilds the preview after it was removed off the ground. The blueprint or redprint
        // choice is made only when a preview is created, so an existing preview keeps its colour
        // when the balances change.
        if ( currentPrefabIndex != -1 && IsPointing() && currentPlaceableObject == null)
        {
            if(ThePriceIsRight())
            {
                currentPlaceableObject = Instantiate(placeableObjectBlueprints[currentPrefabIndex]);
            }
            else
            {
                currentPlaceableObject = Instantiate(placeableObjectRedprints[currentPrefabIndex]);
            }
        }

        HandleNewObjectHotkey();

        if (currentPlaceableObject != null)
        {
            MoveCurrentPlaceableObjectToMouse();
            RotateFromMouseWheel();
            ReleaseIfClicked();
        }
    }

    private void HandleNewObjectHotkey()
    {
        for (int i = 0; i < placeableObjectBlueprints.Length; ++i)
        {
            if (Input.GetKeyDown(Keys[i]))
            {
                // Pressing the key of the building already previewed cancels the selection.
                if (pressedKeyOfCurrentPrefab(i))
                {
                    Destroy(currentPlaceableObject);
                    currentPrefabIndex = -1;
                    return;
                }

                if (currentPlaceableObject != null)
                {
                    Destroy(currentPlaceableObject);
                }

                // If the cursor is over nothing, the old preview is dropped but the index stays.
                // Update then brings the old choice back once the cursor hits something.
                if (!IsPointing())
                    break;

                currentPrefabIndex = i;
                if (ThePriceIsRight())
                {
                    currentPlaceableObject = Instantiate(placeableObjectBlueprints[currentPrefabIndex]);
                }
                else
                {
                    currentPlaceableObject = Instantiate(placeableObjectRedprints[currentPrefabIndex]);
                }
                break;
            }
        }
    }

    private bool IsPointing()
    {
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition)))
        {
            return true;
        }
        return false;
    }

    private bool pressedKeyOfCurrentPrefab(int i)
    {
        return currentPlaceableObject != null && currentPrefabIndex == i;
    }

    private void MoveCurrentPlaceableObjectToMouse()
    {
        RaycastHit hitInfo;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, 1000, layerMask))
        {
            currentPlaceableObject.transform.position = hitInfo.point;
            // Aligns the preview's up with the surface normal. This resets the rotation each
            // frame, so RotateFromMouseWheel must run after it.
            currentPlaceableObject.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);

            wasHit = hitInfo.transform;
        }
        else
        {
            // Off ground the preview is removed, but the index is kept, so Update makes a new one
            // when the cursor returns. Nothing is placed in this frame.
            Destroy(currentPlaceableObject);
            wasHit = null;
        }
    }

    private void RotateFromMouseWheel()
    {
        
        // Because the rotation was just reset, the running wheel total acts as an absolute angle:
        // three notches up give 30 degrees about the surface normal.
        mouseWheelRotation += Input.mouseScrollDelta.y;
        currentPlaceableObject.transform.Rotate(Vector3.up, mouseWheelRotation * 10);
    }

    private void ReleaseIfClicked()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (ThePriceIsRight())
            {
                // Placing needs a ground hit this frame and no overlap with a Turret or
                // ResourceGain collider; otherwise the click is ignored and the preview stays. The
                // new building is parented to the hit object, and its BuildingScript deducts the
                // cost when it is created.
                if (wasHit != null && !currentPlaceableObject.GetComponent<CollisionDetection>().touching)
                {
                    GameObject place = Instantiate(placeableObjectPrefabs[currentPrefabIndex], currentPlaceableObject.transform.position, currentPlaceableObject.transform.rotation);
                    place.transform.parent = wasHit;

                    Destroy(currentPlaceableObject);
                    currentPrefabIndex = -1;
                    wasHit = null;
                }
            }
            else
            {
                // A click on an unaffordable preview cancels the selection instead of placing.
                Destroy(currentPlaceableObject);
                currentPrefabIndex = -1;
                wasHit = null;
            }
        }

        // Right click always cancels, and the same press also starts a camera orbit in
        // CameraMovement.
        if (Input.GetMouseButtonDown(1))
        {
            Destroy(currentPlaceableObject);
            currentPrefabIndex = -1;
            wasHit = null;
        }
    }

    private bool ThePriceIsRight()
    {
        // Costs are read from the real prefab's BuildingScript, not from the preview.
        BuildingScript buildingScript = placeableObjectPrefabs[currentPrefabIndex].GetComponent<BuildingScript>();
        if (buildingScript.EnergyCost <= Energy && buildingScript.MetalCost <= Metal)
            return true;
        return false;
    }

    private void MetalGain()
    {
        Metal += MetalGainPerSecond;
    }

    private void EnergyGain()
    {
        Energy += EnergyGainPerSecond;
    }
}
