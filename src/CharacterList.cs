/*
 * Keeps the realm's saved characters in memory and moves them between live scene objects and disk.
 * FileCharacterData copies a character's Identity and Appearance into the matching entry, keyed by
 * UID. SaveList stamps every entry with the realm version before handing the list to SaveSystem.
 * LoadList reads the realm's file, upgrades entries with an older stamp, appends them to
 * characterList, and applies each one to the active player or to a scene object named after the
 * character. Realm.instance must exist before any save, load or delete.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterList : MonoBehaviour
{
    public List<CharacterData> characterList = new List<CharacterData>();

   /// <summary>
   /// Receives the saved entry whose status is ActivePlayer during LoadList; when this is null,
   /// that entry is still added to the list but applied to nothing.
   /// </summary>
   [Tooltip("Use only if the player has been manually placed directly into the scene")] 
    public Transform activePlayer;

    public Identity ID;

    /// <summary>
    /// Upserts by UID. An existing entry is overwritten in place, so anything else holding it sees
    /// the change. A UID with no match gets a fresh entry, which is appended only after every field
    /// is filled. The character must carry an Appearance component.
    /// </summary>
    public void FileCharacterData(Identity ID)
    {       
        bool charIsNew = false;

        Appearance appearance = ID.GetComponent<Appearance>();

        CharacterData updatedCharData = characterList.Find(x => x.UID == ID.UID);

        if (updatedCharData == null)
        {
            charIsNew = true;
            updatedCharData = new CharacterData();
        }

        updatedCharData.charName = ID.characterName;
        updatedCharData.lastName = ID.lastName;
        updatedCharData.UID = ID.UID;
        updatedCharData.isMale = ID.isMale;
        // Enum casts go by numeric value, so Identity.PlayerStatuses and
        // CharacterData.PlayerStatuses must list their members in the same order.
        updatedCharData.playerStatus = (CharacterData.PlayerStatuses)ID.playerStatus;
        updatedCharData.chestID = appearance.chestID;
        updatedCharData.maneID = appearance.maneID;
        updatedCharData.sideManeID = appearance.sideManeID;
        updatedCharData.beardID = appearance.beardID;
        updatedCharData.mustacheID = appearance.mustacheID;
        updatedCharData.tailID = appearance.tailID;
        updatedCharData.lashesID = appearance.lashesID;
        updatedCharData.headID = appearance.headID;
        updatedCharData.voiceID = appearance.voiceID;
        updatedCharData.chatMarkID = appearance.chatMarkID;
        // Colours are written into the entry's existing three-slot arrays and alpha is dropped;
        // ConvertDataToAppearance restores alpha as 1.
        updatedCharData.coatColor[0] = appearance.coatColor.r;
        updatedCharData.coatColor[1] = appearance.coatColor.g;
        updatedCharData.coatColor[2] = appearance.coatColor.b;
        updatedCharData.maneColor[0] = appearance.maneColor.r;
        updatedCharData.maneColor[1] = appearance.maneColor.g;
        updatedCharData.maneColor[2] = appearance.maneColor.b;
        updatedCharData.sideManeColor[0] = appearance.sideManeColor.r;
        updatedCharData.sideManeColor[1] = appearance.sideManeColor.g;
        updatedCharData.sideManeColor[2] = appearance.sideManeColor.b;
        updatedCharData.beardColor[0] = appearance.beardColor.r;
        updatedCharData.beardColor[1] = appearance.beardColor.g;
        updatedCharData.beardColor[2] = appearance.beardColor.b;
        updatedCharData.mustacheColor[0] = appearance.mustacheColor.r;
        updatedCharData.mustacheColor[1] = appearance.mustacheColor.g;
        updatedCharData.mustacheColor[2] = appearance.mustacheColor.b;
        updatedCharData.irisColor[0] = appearance.irisColor.r;
        updatedCharData.irisColor[1] = appearance.irisColor.g;
        updatedCharData.irisColor[2] = appearance.irisColor.b;
        updatedCharData.tailColor[0] = appearance.tailColor.r;
        updatedCharData.tailColor[1] = appearance.tailColor.g;
        updatedCharData.tailColor[2] = appearance.tailColor.b;
        updatedCharData.primaryHighlight[0] = appearance.primaryHighlight.r;
        updatedCharData.primaryHighlight[1] = appearance.primaryHighlight.g;
        updatedCharData.primaryHighlight[2] = appearance.primaryHighlight.b;
        updatedCharData.secondaryHighlight[0] = appearance.secondaryHighlight.r;
        updatedCharData.secondaryHighlight[1] = appearance.secondaryHighlight.g;
        updatedCharData.secondaryHighlight[2] = appearance.secondaryHighlight.b;

        // Assigns the same list object, not a copy, so later edits to the appearance's colour
        // locks also show up in the saved entry.
        updatedCharData.colorLocks = appearance.colorLocks;
        updatedCharData.voicePitch = appearance.voicePitch;

        if (charIsNew)
        {
            characterList.Add(updatedCharData);
        }
    }

    /// <summary>
    /// Copies only identity fields, with the status cast by numeric value as in FileCharacterData;
    /// appearance is applied separately by ConvertDataToAppearance.
    /// </summary>
    public void ConvertDatatoIdentity(CharacterData data, Identity ID)
    {
        ID.characterName = data.charName;
        ID.lastName = data.lastName;
        ID.UID = data.UID;
        ID.isMale = data.isMale;
        ID.playerStatus = (Identity.PlayerStatuses)data.playerStatus;
    }
    /// <summary>
    /// Returns without touching anything when the appearance has manualOverride set, so a
    /// hand-configured character keeps its look after a load. Otherwise it copies each part ID and
    /// colour with alpha forced to 1, gives the pitch to the SpeechSynthesizer on the same object,
    /// and calls TotalUpdate to apply the result.
    /// </summary>
    void ConvertDataToAppearance(CharacterData data, Appearance appearance)
    {
        if (appearance.manualOverride) { return; }
        appearance.chestID = data.chestID;
        appearance.headID = data.headID;
        appearance.maneID = data.maneID;
        appearance.sideManeID = data.sideManeID;
        appearance.beardID = data.beardID;
        appearance.mustacheID = data.mustacheID;
        appearance.tailID = data.tailID;
        appearance.lashesID = data.lashesID;
        appearance.voiceID = data.voiceID;
        appearance.chatMarkID = data.chatMarkID;
        appearance.coatColor = new Color(data.coatColor[0], data.coatColor[1], data.coatColor[2], 1);
        appearance.maneColor = new Color(data.maneColor[0], data.maneColor[1], data.maneColor[2], 1);
        appearance.sideManeColor = new Color(data.sideManeColor[0], data.sideManeColor[1], data.sideManeColor[2], 1);
        appearance.beardColor = new Color(data.beardColor[0], data.beardColor[1], data.beardColor[2], 1);
        appearance.mustacheColor = new Color(data.mustacheColor[0], data.mustacheColor[1], data.mustacheColor[2], 1);
        appearance.irisColor = new Color(data.irisColor[0], data.irisColor[1], data.irisColor[2], 1);
        appearance.tailColor = new Color(data.tailColor[0], data.tailColor[1], data.tailColor[2], 1);
        appearance.primaryHighlight = new Color(data.primaryHighlight[0], data.primaryHighlight[1], data.primaryHighlight[2], 1);
        appearance.secondaryHighlight = new Color(data.secondaryHighlight[0], data.secondaryHighlight[1], data.secondaryHighlight[2], 1);
        // Shares the saved list with the appearance rather than copying it.
        appearance.colorLocks = data.colorLocks;
        appearance.voicePitch = data.voicePitch;
        appearance.GetComponent<SpeechSynthesizer>().voicePitch = data.voicePitch;
        appearance.TotalUpdate();
    }
    /// <summary>
    /// The saved object wraps characterList itself, so stamping changes the in-memory entries as
    /// well as the written ones.
    /// </summary>
    public void SaveList()
    {
        CharacterListData clData = new CharacterListData();
        clData.realmName = Realm.instance.realmName;
        clData.characterList = characterList;

        clData = StampVersionOnCharacters(clData);
        SaveSystem.SaveCharacterList(clData);
    }
    /// <summary>
    /// Overwrites every entry's stamp with the current realm version, so entries upgraded on load
    /// are not upgraded again after the next save.
    /// </summary>
    CharacterListData StampVersionOnCharacters(CharacterListData listToBeStamped) 
    {
        foreach (CharacterData charData in listToBeStamped.characterList) 
        {
            charData.versionStamp = Realm.instance.version;
        }
        return listToBeStamped;
    }
    /// <summary>
    /// Runs UpdateCharacterData on every entry stamped below the realm version; an entry stamped
    /// equal or higher is left alone.
    /// </summary>
    void CheckDataForUpdate(CharacterListData listToBeUpdated) 
    {
        foreach (CharacterData charData in listToBeUpdated.characterList) 
        {
            if(charData.versionStamp < Realm.instance.version)
            {
                UpdateCharacterData(charData);
            }
        }
    }
    /// <summary>
    /// Applies each schema step the entry predates, oldest first. The stamp is read once, so both
    /// steps see the original value. An entry stamped 0.05 gets both steps, one stamped 0.2 gets
    /// only the second, and one stamped 0.3 gets neither. The stamp itself is not changed here;
    /// SaveList sets it.
    /// </summary>
    void UpdateCharacterData(CharacterData charData) 
    {
        float versionStamp = charData.versionStamp;

        if(versionStamp < 0.1f) 
        {     
            // Entries older than 0.1 have their last name blanked and their side mane and beard
            // colours set to white.
            charData.lastName = "";
            charData.sideManeColor = new float[] { 1f, 1f, 1f };
            charData.beardColor = new float[] { 1f, 1f, 1f };
        }

        if(versionStamp < 0.3f) 
        {
            charData.mustacheColor = new float[] {1f,1f, 1f};
            charData.primaryHighlight = new float[] {0.98f, 0.356f, 0.725f};
            charData.secondaryHighlight  = new float[] {1f, 0.82f, 0.82f};
            // The two arrays are paired by index: entry i gets name colorNodeNames[i] and data
            // colorNodeVariableDatas[i]. So Side Mane pairs with Mane, Secondary Highlight pairs
            // with Coat, and Coat, Iris and Mane get an empty string. The loop count of 9 must
            // match both lengths.
            string[] colorNodeNames = new string[]{ "Coat", "Iris","Mane", "Side Mane", "Beard", "Mustache", "Tail", "Primary Highlight", "Secondary Highlight" };
            string[] colorNodeVariableDatas = new string[] {"", "", "", "Mane", "Mane","Mane", "Mane","Mane", "Coat" };

            // Any existing colour locks are discarded and replaced by the nine built below.
            charData.colorLocks = new List<SuperDictionary>();
            for (int i = 0; i < 9; i++)
            {
                SuperDictionary newColorNodeData = new SuperDictionary();
                
                newColorNodeData.variableName = colorNodeNames[i];
                newColorNodeData.variableData = colorNodeVariableDatas[i];

                charData.colorLocks.Add(newColorNodeData);
            }
        }
    }

    /// <summary>
    /// Does nothing when SaveSystem returns null for the realm; loaded entries are appended rather
    /// than replacing the list.
    /// </summary>
    public void LoadList()
    {
        CharacterListData clData = SaveSystem.LoadCharacterList(Realm.instance.realmName);

        if (clData != null)
        {

            for (int i = 0; i < clData.characterList.Count; i++)
            {
                // Upgrades old entries in clData before entry i is copied and applied.
                CheckDataForUpdate(clData);
                
                characterList.Add(clData.characterList[i]);
                // characterList[i] is the entry just appended only when characterList was empty
                // before LoadList. The entry is matched to the scene either as the active player
                // or by a GameObject whose name equals charName.
                if (characterList[i].playerStatus == CharacterData.PlayerStatuses.ActivePlayer)
                {
                    if (activePlayer != null)
                    {
                        ConvertDatatoIdentity(characterList[i], activePlayer.GetComponent<Identity>());
                        ConvertDataToAppearance(characterList[i], activePlayer.GetComponent<Appearance>());
                    }

                }
                else if (GameObject.Find(characterList[i].charName) != null)
                {
                    // GameObject.Find only returns active objects, so an inactive or differently
                    // named character keeps its scene values; a found object must carry Identity
                    // and Appearance.
                    Transform characterTransform = GameObject.Find(characterList[i].charName).transform;

                    ConvertDatatoIdentity(characterList[i], characterTransform.GetComponent<Identity>());
                    ConvertDataToAppearance(characterList[i], characterTransform.GetComponent<Appearance>());
                }
            }

        }
    }
    
    /// <summary>
    /// Removes the realm's saved Characters data through SaveSystem, then empties the in-memory
    /// list so a later SaveList does not write the old entries back.
    /// </summary>
    public void DeleteList()
    {
        SaveSystem.DeleteData(Realm.instance.realmName, "Characters");
        characterList.Clear();
    }
}
