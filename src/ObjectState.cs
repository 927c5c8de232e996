/*
 * Lets a scene object restore and persist its enabled state through the object named "Object
 * List". One second after Start it applies any saved entry with its own name, then deactivates
 * itself if disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectState : MonoBehaviour
{
    ObjectList objectList;

    public bool isEnabled;

    void Awake()
    {
        objectList = GameObject.Find("Object List").GetComponent<ObjectList>();
    }

    private void Start()
    {
        Invoke("CheckList", 1f);
    }


    void CheckList()
    {
        ObjectStateData foundState = objectList.objectStateData.Find(x => x.objectName == this.name);
        if (foundState != null)
        {
            objectList.UnpackObjectData(foundState, this);
        }
        UpdateObject();
    }

    public void SendStateToList()
    {
        objectList.FileObjectData(this);
        objectList.SaveList();
    }

    /// <summary>
    /// Only deactivates; setting isEnabled true does not reactivate the object.
    /// </summary>
    public void UpdateObject()
    {
        if (!isEnabled)
        {
            this.gameObject.SetActive(false);
        }
    }
}
