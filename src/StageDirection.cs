/*
 * Serializable data for one move: a target transform, three float settings and an early-break
 * flag, editable together in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class StageDirection
{
    public Transform targetMovePos;
    public float moveSpeed, softRadius, waitAtMark;
    [Tooltip("If enabled, the character will be able to regain full control when within the soft radius; i.e., when 'close enough'.")]
    public bool allowEarlyBreak;
}
