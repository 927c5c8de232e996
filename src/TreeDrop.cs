/*
 * Spawns copies of drop items as children scattered around the tree, one copy at a time with
 * random waits, pushing sideways any copy that lands near the trunk and mirroring about half of
 * them. Each item in objectsToDrop uses the count at the same index in dropQuantities. In
 * AutumnMode the first item starts dropping almost endlessly at Start, while DropObjects starts
 * one coroutine per item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreeDrop : MonoBehaviour
{
    public List<Transform> objectsToDrop;

    public bool AutumnMode; //Given special drop handling should it be IsAutumn
    public List<int> dropQuantities;
    public float dropRadius; //Maximum distance away from tree dropped leaves should be
    public float dropDeadZone; //Area around tree to forbid drops
    public Vector2 dropOffset; //Position offset for where area from around
    public float maxDropStagger = 0;

    void Start()
    {
        if(!AutumnMode) return;

        // 9999 copies, each followed by a wait of up to maxDropStagger, keep the first item
        // falling for a long stretch.
        dropQuantities[0] = 9999;
        StartCoroutine(StaggeredDrop(objectsToDrop[0]));
    }

    public void DropObjects()
    {
        foreach(Transform t in objectsToDrop)
        {
            StartCoroutine(StaggeredDrop(t));
        }
    }

    /// <summary>
    /// IndexOf finds the first match, so an item listed twice uses the first quantity both times.
    /// </summary>
    IEnumerator StaggeredDrop(Transform item)
    {
        //Random coroutine wait
        for(int d = 0; d < dropQuantities[objectsToDrop.IndexOf(item)]; d++)
        {
            Transform newObject = Instantiate(item, (Vector2)transform.position + dropOffset + Random.insideUnitCircle * dropRadius, Quaternion.identity, transform);

            //For enforcing no-spawn area
            if(newObject.position.x > transform.position.x - dropDeadZone && newObject.position.x < transform.position.x + dropDeadZone || 
            newObject.position.y > transform.position.y - dropDeadZone && newObject.position.y < transform.position.y + dropDeadZone)
            {
                if(newObject.position.x < transform.position.x)
                {
                    newObject.position = new Vector2(newObject.position.x - (dropDeadZone/2), newObject.position.y);
                }
                else
                {
                    newObject.position = new Vector2(newObject.position.x  + (dropDeadZone/2), newObject.position.y);
                }
            }

            if(Random.value < 0.5)
            {
                newObject.rotation = Quaternion.Euler(0, 180,0 );
            }
            

            yield return new WaitForSeconds(Random.Range(0f, maxDropStagger));
        }
        
        
    }
}
