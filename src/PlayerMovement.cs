using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	public float speed = 10f;
    public float range = 10f;
	public string planetTag = "Planet";
	public string bulletTag = "Bullet";
    public SelectionManager selection;

    private Vector3 destination;
    public GameObject localUI;

    public float m_Speed;
    public FauxGravityAttractor attractor;

    bool isWalking;
    public bool isPoweredUp;

    public Bullet bullet;

    float distanceToAstro;

    Animator m_Animator;
    //Start was called before the first frame update
    void Start()
    {
        // Caches the animator and populates the boolean to the variable
        m_Animator = GetComponent<Animator>();

        isWalking = false;

        // Overwrites any value set in the Inspector.
        m_Speed = 20;
    }

    void Update()
    {
        // Only a selected player can be given a destination
        if (selection.playerSelected)
        {
            // Please note this function is called when the player clicks, not while the player holds down the mouse button.
            if (Input.GetMouseButtonDown(1))
            {
                // Raycast from the mouse to the object
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                // Inverting this mask lets the ray pass through the two force layers and hit the
                // surface behind them.
                LayerMask Force = LayerMask.GetMask("ForcePlayer", "ForceLayer");

                if (Physics.Raycast(ray, out hit, 200.0f, ~Force))
                {
                    if (hit.collider.CompareTag(planetTag))
                    {
                        // Faces the clicked point using the planet's gravity up as up, so the unit
                        // stays upright on the curved surface.
                        transform.rotation = Quaternion.LookRotation(hit.point - transform.position, attractor.GravityUp);
                        destination = hit.point;
                        isWalking = true;
                        m_Animator.SetBool("isWalking", true);
                    }
                }
            }
        }
        
        // Movement code  
        // Calculates the current step between the start and the destination based on the speed multiplied by the time
        float step = speed * Time.deltaTime;

        // The astronaut stands where it is until it is given a destination, and shows it walks on
        // every frame of the way, over PlayerController's axis flag.
        if (!isWalking)
            return;
        m_Animator.SetBool("isWalking", true);

        // Moving player
        transform.position = Vector3.MoveTowards(transform.position, destination, step);

        // Exact equality holds because MoveTowards lands on the destination once the remaining
        // distance fits within one step.
        if(transform.position == destination)
        {
            m_Animator.SetBool("isWalking", false);
            isWalking = false;
        }
    }

}
