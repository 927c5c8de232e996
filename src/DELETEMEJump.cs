/*
 * A grounded jump input starts a countdown of jumpTime seconds, and each physics step pushes the
 * body up by jumpStrength until it runs out; any collision at all counts as ground.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class DELETEMEJump : MonoBehaviour
{
    Rigidbody2D thisRB;
    bool touchingGround;

    public float jumpStrength;
    public float jumpTime;
    float jumpTimeActual;

    private void Awake()
    {
        thisRB = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if (jumpTimeActual > 0)
        {
            thisRB.AddForce(new Vector2(0, jumpStrength));
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the countdown runs in
            // seconds.
            jumpTimeActual -= Time.deltaTime;
        }
    }

    public void Jump(InputAction.CallbackContext context)
    {
        if (touchingGround && context.performed)
        {
            jumpTimeActual = jumpTime;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        touchingGround = true;
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        touchingGround = false;
    }
}
