/*
 * Writes and reads each realm's save files with BinaryFormatter, one file per kind of data under
 * persistentDataPath/realmName. Save methods create the realm folder and overwrite the file. Load
 * methods return null when the file is missing; otherwise they deserialize through SaveBinder,
 * which resolves only the listed record types. DeleteData removes one file, or the whole realm
 * folder, chosen by a fixed data-type name. The character and relationship loads take the realm
 * name as an argument, while the quest and object loads read it from Realm.instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

/// <summary>
/// Each type may appear only once in saveTypes, because ToDictionary throws on a duplicate key when
/// the class is first used.
/// </summary>
public static class SaveSystem
{
    // Only the types the save records are made of are read back, so a save file that was edited
    // to hold any other type is refused before that type is built.
    static readonly Dictionary<string, Type> saveTypes = new Type[]
    {
        typeof(CharacterListData), typeof(List<CharacterData>), typeof(CharacterData), typeof(CharacterData.PlayerStatuses),
        typeof(List<SuperDictionary>), typeof(SuperDictionary),
        typeof(RelationshipListData), typeof(List<RelationData>), typeof(RelationData), typeof(RelationData.relationshipTiers),
        typeof(QuestListData), typeof(List<QuestData>), typeof(QuestData), typeof(QuestData.behaviourBlockers), typeof(QuestData.questStatuses),
        typeof(List<QuestGoalData>), typeof(QuestGoalData), typeof(QuestGoalData.GoalStatuses), typeof(QuestGoalData.ObjectiveTypes),
        typeof(ObjectListData), typeof(List<ObjectStateData>), typeof(ObjectStateData)
    }.ToDictionary(type => type.FullName);

    /// <summary>
    /// Resolves by full type name alone and ignores the assembly name. Any name missing from
    /// saveTypes throws SerializationException, which passes out of Deserialize to the load
    /// method's caller.
    /// </summary>
    class SaveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (saveTypes.TryGetValue(typeName, out Type type))
                return type;
            throw new SerializationException("A save file may not hold " + typeName);
        }
    }

    #region CHARACTER LIST SAVE/LOAD
    public static void SaveCharacterList(CharacterListData charList)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // Example: a realm named Test saves to persistentDataPath/Test/Character List.pon.
        string path = Application.persistentDataPath + "/" + charList.realmName + "/Character List.pon";

        // Create the save directory if it doesn't already exist
        if (!File.Exists("/" + charList.realmName))
        {
            // CreateDirectory does nothing if the folder already exists, so repeat saves keep the
            // folder and its other files.
            Directory.CreateDirectory(Application.persistentDataPath + "/" + charList.realmName);
        }

        using FileStream stream = new FileStream(path, FileMode.Create);
        // FileMode.Create truncates any existing file, so each save replaces the whole list.
        formatter.Serialize(stream, charList);
        stream.Close();
    }

    public static CharacterListData LoadCharacterList(string realmName)
    {
        string path = Application.persistentDataPath + "/" + realmName + "/Character List.pon";
        if (File.Exists(path))
        {
            using FileStream stream = new FileStream(path, FileMode.Open);
            // The as-cast gives null if the file holds a different allowed type. A type that is
            // not allowed, or a corrupt stream, throws instead.
            CharacterListData characterList = new BinaryFormatter { Binder = new SaveBinder() }.Deserialize(stream) as CharacterListData;
            stream.Close();

            return characterList;
        }

        return null;
    }
    #endregion CHARACTER LIST SAVE/LOAD

    #region RELATIONSHIP LIST SAVE/LOAD
    public static void SaveRelationshipList(RelationshipListData relList)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // Same layout and folder handling as the character list, stored in Relationship List.pon.
        string path = Application.persistentDataPath + "/" + relList.realmName + "/Relationship List.pon";

        // Create the save directory if it doesn't already exist
        if (!File.Exists("/" + relList.realmName))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + relList.realmName);
        }

        using FileStream stream = new FileStream(path, FileMode.Create);
        formatter.Serialize(stream, relList);
        stream.Close();
    }

    public static RelationshipListData LoadRelationshipList(string realmName)
    {
        string path = Application.persistentDataPath + "/" + realmName + "/Relationship List.pon";
        if (File.Exists(path))
        {
            using FileStream stream = new FileStream(path, FileMode.Open);
            // Same binder and null handling as LoadCharacterList.
            RelationshipListData relationshipList = new BinaryFormatter { Binder = new SaveBinder() }.Deserialize(stream) as RelationshipListData;
            stream.Close();

            return relationshipList;
        }

        return null;
    }
    #endregion RELATIONSHIP LIST SAVE/LOAD

    #region QUEST LIST SAVE/LOAD
    public static void SaveQuestList(QuestListData questList)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/" + questList.realmName + "/Quest List.pon";

        // Create the save directory if it doesn't already exist
        if (!File.Exists("/" + questList.realmName))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + questList.realmName);
        }

        using FileStream stream = new FileStream(path, FileMode.Create);
        formatter.Serialize(stream, questList);
        stream.Close();
    }

    public static QuestListData LoadQuestList()
    {
        // Reads the realm from Realm.instance, which must be set before this is called.
        string path = Application.persistentDataPath + "/" + Realm.instance.realmName + "/Quest List.pon";
        if (File.Exists(path))
        {
            using FileStream stream = new FileStream(path, FileMode.Open);
            QuestListData questList = new BinaryFormatter { Binder = new SaveBinder() }.Deserialize(stream) as QuestListData;
            stream.Close();

            return questList;
        }

        return null;
    }
    #endregion QUEST LIST SAVE/LOAD

    #region OBJECT LIST SAVE/LOAD
    public static void SaveObjectList(ObjectListData objectList)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // Same pattern as the other saves, stored in Object State List.pon.
        string path = Application.persistentDataPath + "/" + objectList.realmName + "/Object State List.pon";

        // Create the save directory if it doesn't already exist
        if (!File.Exists("/" + objectList.realmName))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + objectList.realmName);
        }

        using FileStream stream = new FileStream(path, FileMode.Create);
        formatter.Serialize(stream, objectList);
        stream.Close();
    }

    public static ObjectListData LoadObjectList()
    {
        string path = Application.persistentDataPath + "/" + Realm.instance.realmName + "/Object State List.pon";
        if (File.Exists(path))
        {
            using FileStream stream = new FileStream(path, FileMode.Open);
            ObjectListData objectList = new BinaryFormatter { Binder = new SaveBinder() }.Deserialize(stream) as ObjectListData;
            stream.Close();

            return objectList;
        }

        return null;
    }
    #endregion OBJECT LIST SAVE/LOAD

    #region DELETE DATA
    /// <summary>
    /// The name "Delete All" targets the whole realm folder; every other accepted name targets a
    /// single file in it.
    /// </summary>
    public static void DeleteData(string realmName, string dataType)
    {
        string path = null;

        switch (dataType)
        {
            case "Delete All":
                path = Application.persistentDataPath + "/" + realmName;
                Debug.Log("You have deleted all data assosiated with the realm at: " + path);
                break;
            case "Characters":
                path = Application.persistentDataPath + "/" + realmName + "/Character List.pon";
                break;
            case "Relationships":
                path = Application.persistentDataPath + "/" + realmName + "/Relationship List.pon";
                break;
            case "Quests":
                path = Application.persistentDataPath + "/" + realmName + "/Quest List.pon";
                break;
            case "Object States":
                path = Application.persistentDataPath + "/" + realmName + "/Object State List.pon";
                break;
            // An unknown name leaves path null. File.Exists and Directory.Exists both return false
            // for null, so the no-file warning below is logged as well.
            default:
                Debug.LogWarning("You are attempting to delete data type " + dataType + ", but it does not exist. Check your spelling.");
                break;
        }      

        // Files are tried before folders. Directory.Delete with true removes the folder and
        // everything in it.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        else if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
        else
        {
            Debug.LogWarning("You are attempting to delete data in realm " + realmName + ", but there is no such save file.");
        }
    }
    #endregion DELETE DATA
}
