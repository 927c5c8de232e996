using UnityEngine;
using UnityEngine.Assertions;

public class PlayerReflection : MonoBehaviour
{
    public Transform player;
    public Animator playerAnimator;
    public Movement playerMove;
    public Animator reflectionAnimator;
    public float mirrorOriginPoint;

    private void Start()
    {
        // The offset is doubled once at Start, so changing it later at runtime skips the doubling.
        mirrorOriginPoint *= 2; //Compensates for object's relative position being half as tall due to pivot point (from middle to middle rather than middle to bottom)
    }

    private void FixedUpdate()
    {
        reflectionAnimator.SetFloat("Move Speed", playerAnimator.GetFloat("Move Speed"));

        // Reflects the y coordinate across mirrorOriginPoint / 2, for example origin 2 gives
        // player y 0.5 a reflection y of 1.5.
        transform.position = new Vector2(player.position.x, mirrorOriginPoint - player.position.y); //Copies players position, but mirrors y coord

        if (playerMove.isFacingRight)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }
}
