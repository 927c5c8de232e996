/*
 * Shifts this object by a vector of its own position with x less 25.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class AAAAAAA : MonoBehaviour
{
    public void MoveTheWholeDamnThing(InputAction.CallbackContext context)
    {
        transform.Translate(new Vector2(transform.position.x - 25f, transform.position.y));
    }

}
