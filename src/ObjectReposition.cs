/*
 * Moves a target transform to another transform's position or, with resetToZero set, back to its
 * parent's origin with no rotation.
 */
using UnityEngine;

public class ObjectReposition : MonoBehaviour
{
    public Transform objectToMove;
    public bool resetToZero;

    public void RepositionObject(Transform newPos)
    {
        if (objectToMove == null)
        {
            if (transform.childCount < 1) return;
            // Index 0 of GetComponentsInChildren is this object's own transform, so index 1 is the
            // first child in depth-first order; it is kept for later calls.
            objectToMove = GetComponentsInChildren<Transform>()[1];
        }

        if (resetToZero)
        {
            objectToMove.localPosition = Vector2.zero;
            objectToMove.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            objectToMove.position = newPos.position;
        }
    }
}
