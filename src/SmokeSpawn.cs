/*
 * Spawns one random smoke puff every second as a child of this object, mirrored half the time.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class SmokeSpawn : MonoBehaviour
{
    public Transform[] smokePuffs;

    private void Start()
    {
        InvokeRepeating("SpawnSmoke", 0, 1f);
    }

    private void SpawnSmoke()
    {
        // Random.Range with ints excludes 3, so one of the first three prefabs is picked.
        int randSmoke = Random.Range(0, 3);
        // Existing puffs move up one sorting order, so older puffs draw above the new one.
        foreach (GameObject smoke in GameObject.FindGameObjectsWithTag("Smoke"))
        {
            smoke.GetComponent<SmokeRise>().BumpSpriteOrder();
        }

        Transform smokeThis = Instantiate(smokePuffs[randSmoke], transform.position, transform.rotation);
        smokeThis.parent = gameObject.transform;
        if (Random.value < 0.5)
        {
            smokeThis.GetComponent<SpriteRenderer>().flipX = true;
        }
    }
}
