/*
 * Sets up a game scene. Awake either freezes time or lets the pause menu work. Start loads saved
 * data in a fixed order: characters are loaded, the characters placed in the scene are filed, and
 * the list is saved. Then relationships and quests load, quests are handed to each placed
 * character, objects load, and each character's DialogueHandler gets its self reference. Test mode
 * skips all of the loading.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneInitializer : MonoBehaviour
{
    public List<Transform> charactersAlreadyInScene = new List<Transform>();
    public CharacterList characterList;
    public RelationshipList relationshipList;
    public QuestList questList;
    public ObjectList objectList;

    public bool startSceneFrozen;
    public bool startInTestMode;

    private void Awake()
    {
        if (startSceneFrozen)
        {
            // timeScale stays at 0 until other code sets it back, as SceneLoader does in its final
            // step.
            Time.timeScale = 0;
        }
        else if (!startInTestMode)
        {
            GameObject.Find("Pause Menu").GetComponent<PauseMenu>().introPreventingPause = false;
        }
    }

    void Start()
    {
        if (startInTestMode)
        {
            return;
        }

        characterList.LoadList();

        // File data for any character already in the scene. Used when testing this environment through Unity.
        foreach (Transform characters in charactersAlreadyInScene)
        {
            characterList.FileCharacterData(characters.GetComponent<Identity>());
        }

        // Update character list with any changes we made (ex. new characters, state changes)
        characterList.SaveList();

        // Relationships load only after the character list is saved, and quests must be loaded
        // before HandOutQuests uses them.
        relationshipList.LoadList();
        questList.LoadList();

        // Hand out quests to all characters in the scene
        foreach (Transform characters in charactersAlreadyInScene)
        {
            questList.HandOutQuests(characters.GetComponent<QuestLog>());
        }

        objectList.LoadList();

        foreach (Transform character in charactersAlreadyInScene)
        {
            character.GetComponent<DialogueHandler>().ProvideSelfReference(false);
        }
    }

    public void FactoryReset()
    {
        // Deletes the whole realm folder, then reloads the scene at build index 0.
        SaveSystem.DeleteData(Realm.instance.realmName, "Delete All");
        SceneManager.LoadScene(0);
    }
}
