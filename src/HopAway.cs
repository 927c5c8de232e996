/*
 * After a delay, enables the animator and moves the object toward a fixed point at constant speed.
 * Once it has entered a trigger tagged Water, a PondDip call spawns a splash and destroys the
 * object.
 */
using UnityEngine;

public class HopAway : MonoBehaviour
{
    public Transform splashPrefab;
    public float speed;
    public float delay;
    public Vector2 moveTowards;

    private bool touchingWater;

    private void Update()
    {
        if (delay > 0f)
            delay -= Time.deltaTime;
        else
        {
            // This runs every frame after the delay; enabling an animator that is already enabled
            // has no further effect.
            GetComponent<Animator>().enabled = true;
            float step = speed * Time.deltaTime;
            transform.position = Vector2.MoveTowards(transform.position, moveTowards, step);
        }
    }

    public void PondDip()
    {
        if (touchingWater)
            SpishSplash();
    }

    private void SpishSplash()
    {
        // The splash is spawned at the object's position, turned 180° about y.
        Instantiate(splashPrefab, transform.position, Quaternion.Euler(0f, 180f, 0f));
        Destroy(transform.gameObject, .1f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag != "Water") return;
        touchingWater = true;
    }
}
