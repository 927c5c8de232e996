/*
 * Spawns an unrotated splash at this position and destroys it after one second.
 */
using UnityEngine;

public class SplashSpawn : MonoBehaviour
{
    public Transform splashPrefab;

    public void SpawnIt()
    {
        GameObject splash = Instantiate(splashPrefab, transform.position, Quaternion.Euler(Vector3.zero)).gameObject;
        Destroy(splash, 1);
    }
}
