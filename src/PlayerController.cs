/*
 * Moves the player's Rigidbody from raw Horizontal and Vertical input, relative to the player's
 * own orientation. Input is read in Update and applied in FixedUpdate. Normalizing keeps diagonal
 * movement at moveSpeed instead of about 1.41 times it, and the isWalking field is passed to the
 * Animator each frame.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float moveSpeed = 15f;
    private Vector3 moveDir;
    private Rigidbody myBody;
    public bool isWalking;

    Animator m_Animator;

    void Start()
    {
        m_Animator = GetComponent<Animator>();
        myBody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        moveDir = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")).normalized;
        m_Animator.SetBool("isWalking", isWalking);

    }

    void FixedUpdate()
    {
        myBody.MovePosition(myBody.position + transform.TransformDirection(moveDir) * moveSpeed * Time.fixedDeltaTime);
    }
}
