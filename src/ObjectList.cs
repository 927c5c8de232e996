/*
 * Tracks whether named scene objects are enabled, and saves and loads that state. Entries are
 * keyed by GameObject name. FileObjectData updates or appends one entry, SaveList writes the whole
 * list, LoadList appends saved entries, and UnpackObjectData applies an entry to an ObjectState.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectList : MonoBehaviour
{
    public List<ObjectStateData> objectStateData;

    /// <summary>
    /// Object names must be unique in the scene, since the first entry with a matching name is the
    /// one updated.
    /// </summary>
    public void FileObjectData(ObjectState objectState)
    {
        ObjectStateData objectData = objectStateData.Find(x => x.objectName == objectState.name);

        if (objectData == null)
        {
            ObjectStateData newStateData = new ObjectStateData();
            objectStateData.Add(FormatObjectStateData(newStateData, objectState));
        }
        else
        {
            FormatObjectStateData(objectData, objectState);
        }      
    }
    
    ObjectStateData FormatObjectStateData(ObjectStateData osData, ObjectState os)
    {
        osData.objectName = os.name;
        osData.isEnabled = os.isEnabled;

        return osData;
    }

    public void SaveList()
    {
        ObjectListData oldata = new ObjectListData();
        oldata.realmName = Realm.instance.realmName;
        oldata.objectListData = objectStateData;

        SaveSystem.SaveObjectList(oldata);
    }
    public void LoadList()
    {
        // Appends saved entries, so loading twice leaves duplicate names and FileObjectData then
        // updates only the first.
        ObjectListData oldata = SaveSystem.LoadObjectList();

        if (oldata != null)
        {
            for (int i = 0; i < oldata.objectListData.Count; i++)
            {
                objectStateData.Add(oldata.objectListData[i]);
            }
        }
    }
    public void UnpackObjectData(ObjectStateData osData, ObjectState oState)
    {
        oState.name = osData.objectName;
        oState.isEnabled = osData.isEnabled;
        oState.UpdateObject();
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so the named object must be active and carry an
    /// ObjectState.
    /// </summary>
    public void HandOutObjectState(ObjectStateData osData)
    {
        ObjectState sceneObject = GameObject.Find(osData.objectName).GetComponent<ObjectState>();

        UnpackObjectData(osData, sceneObject);

    }

    public void DeleteList()
    {
        SaveSystem.DeleteData(Realm.instance.realmName, "Object States");
        objectStateData.Clear();
    }
}
