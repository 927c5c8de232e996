/*
 * Gives each pony a route around the waypoints under the scene's "Nav Mesh" object. Awake sorts
 * the spawn point into one of four corners and fills the StagePerformance with stops that start at
 * that corner's waypoint. Start counts the pony on its spawner and passes the spawner link to the
 * fear brain. DieSelf removes the pony from the count and destroys it after a delay.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;

public class HalloweenPathingBrain : MonoBehaviour
{
    public StagePerformance stageP;
    public HalloweenPonySpawner ponySpawn;
    public HalloweenFearBrain fearBrain;

    enum spawnPositions
    {
        topLeft, topRight, bottomRight, bottomLeft
    }

    /// <summary>
    /// Found by name in Awake. Its descendants are the waypoints, which DeterminePath reads by
    /// index.
    /// </summary>
    Transform navMesh;

    /// <summary>
    /// A spawn left of xPosDivide counts as left, and one below yPosDivide counts as bottom. A
    /// point exactly on a divide counts as right or top.
    /// </summary>
    [Header("Use the following variables to help a pony understand what spawn they wake up at")]
    public float xPosDivide;
    public float yPosDivide;

    spawnPositions spawnPos;

    /// <summary>
    /// Awake runs inside Instantiate, before the spawner sets ponySpawn, so this step uses only the
    /// scene and the StagePerformance.
    /// </summary>
    private void Awake()
    {
        stageP.loopingDirections = true;
        navMesh = GameObject.Find("Nav Mesh").transform;

        // Example: with both divides at 0, a pony spawned at (-3, 2) is left but not bottom, so it
        // gets topLeft.
        if (transform.position.x < xPosDivide) //Left
        {
            if (transform.position.y < yPosDivide) //Bottom
            {
                spawnPos = spawnPositions.bottomLeft;
            }
            else 
            {
                spawnPos = spawnPositions.topLeft;
            }
        }
        else if (transform.position.y < yPosDivide) //Right and bottom
        {
            spawnPos = spawnPositions.bottomRight;
        }
        else
        {
            spawnPos = spawnPositions.topRight;
        }

        DeterminePath();
    }

    /// <summary>
    /// By the time Start runs, the spawner has set ponySpawn, so the pony can be counted here. The
    /// fear brain needs the link to award candy.
    /// </summary>
    private void Start()
    {
        ponySpawn.poniesInScene++;
        fearBrain.ponySpawn = ponySpawn;
    }

    /// <summary>
    /// The count drops at once while the parent object lingers for delay seconds. The fear brain's
    /// awareOfMare guard keeps this to one call per pony, matching the single increment in Start.
    /// </summary>
    public void DieSelf(float delay)
    {
        ponySpawn.poniesInScene--;
        Destroy(transform.parent.gameObject, delay);
    }

    /// <summary>
    /// Builds one StageDirection per stop, each at speed 1 and soft radius 0.2. About half the time
    /// reverseOnHalfway stays true: the first stop is kept and the rest are visited in mirrored
    /// order.
    /// </summary>
    void DeterminePath()
    {
        bool reverseOnHalfway = true;

        if (UnityEngine.Random.value > 0.5f)
        {
            reverseOnHalfway = false;
        }

        // The three upper and right corners use totalNodes - 1 = 4 stops on children 1 to 4.
        // Bottom-left uses all 5 and starts at child 5.
        int totalNodes = 5;

        switch (spawnPos)
        {
            default:
                break;

            case spawnPositions.topLeft:
                for (int i = 0; i < totalNodes - 1; i++)
                {
                    StageDirection newStage = new StageDirection();
                    newStage.moveSpeed = 1f;
                    newStage.softRadius = 0.2f;

                    int nodeID = i;
                    if (reverseOnHalfway)
                    {
                        // The first stop is kept and the rest are mirrored. With 4 stops, nodeIDs
                        // 0,1,2,3 become 0,3,2,1.
                        if (i > 0)
                        {
                            nodeID = totalNodes - 1 - nodeID;
                        }
                    }


                    switch (nodeID)
                    {
                        case 0:
                            // Index 0 of GetComponentsInChildren is the Nav Mesh object itself, so
                            // waypoints count from 1. Top-left visits children 1,2,3,4, or 1,4,3,2
                            // when reversed.
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[1];
                            break;
                        case 1:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[2];
                            break;
                        case 2:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[3];
                            break;
                        case 3:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[4];
                            break;
                    }

                    stageP.stageDirections.Add(newStage);
                }
                break;
            case spawnPositions.topRight:
                for (int i = 0; i < totalNodes - 1; i++)
                {
                    StageDirection newStage = new StageDirection();
                    newStage.moveSpeed = 1f;
                    newStage.softRadius = 0.2f;

                    int nodeID = i;
                    if (reverseOnHalfway)
                    {
                        if (i > 0)
                        {
                            nodeID = totalNodes - 1 - nodeID;
                        }
                    }

                    switch (nodeID)
                    {
                        case 0:
                            // Top-right visits children 2,1,4,3, or 2,3,4,1 when reversed.
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[2];
                            break;
                        case 1:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[1];
                            break;
                        case 2:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[4];
                            break;
                        case 3:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[3];
                            break;
                    }

                    stageP.stageDirections.Add(newStage);
                }
                break;
            case spawnPositions.bottomRight:
                for (int i = 0; i < totalNodes - 1; i++)
                {
                    StageDirection newStage = new StageDirection();
                    newStage.moveSpeed = 1f;
                    newStage.softRadius = 0.2f;

                    int nodeID = i;
                    if (reverseOnHalfway)
                    {
                        if (i > 0)
                        {
                            nodeID = totalNodes - 1 - nodeID;
                        }
                    }

                    switch (nodeID)
                    {
                        case 0:
                            // Bottom-right visits children 3,4,1,2, or 3,2,1,4 when reversed.
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[3];
                            break;
                        case 1:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[4];
                            break;
                        case 2:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[1];
                            break;
                        case 3:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[2];
                            break;
                    }

                    stageP.stageDirections.Add(newStage);
                }
                break;
            case spawnPositions.bottomLeft:
                // With five stops, the mirror is totalNodes - nodeID, so 0,1,2,3,4 becomes
                // 0,4,3,2,1.
                for (int i = 0; i < totalNodes; i++)
                {
                    StageDirection newStage = new StageDirection();
                    newStage.moveSpeed = 1f;
                    newStage.softRadius = 0.2f;

                    int nodeID = i;
                    if (reverseOnHalfway)
                    {
                        if (i > 0)
                        {
                            nodeID = totalNodes - nodeID;
                        }
                    }

                    switch (nodeID)
                    {
                        case 0:
                            // Bottom-left starts at child 5, then visits 1,2,3,4, or 4,3,2,1 when
                            // reversed.
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[5];
                            break;
                        case 1:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[1];
                            break;
                        case 2:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[2];
                            break;
                        case 3:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[3];
                            break;
                        case 4:
                            newStage.targetMovePos = navMesh.GetComponentsInChildren<Transform>()[4];
                            break;
                    }

                    stageP.stageDirections.Add(newStage);
                }
                break;
        }





    }
}
