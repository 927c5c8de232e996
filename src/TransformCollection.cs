/*
 * A named list of transforms; it has no behaviour itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransformCollection : MonoBehaviour
{
    public string collectionName;
    public List<Transform> objects;
}
