/*
 * Holds a character's names, a random eight-character UID and its player status. Awake generates
 * the UID, copies the GameObject name into characterName, and for player-controlled or
 * active-player characters hands this object's MoveController, InteractController and
 * DialogueController to the scene's Pause Menu.
 */
using TMPro;
using UnityEngine.Assertions;
using System.Collections.Generic;
using UnityEngine;

public class Identity : MonoBehaviour
{
    private CharacterList charList;

    public string characterName, lastName, UID;
    public bool isMale;
    public PlayerStatuses playerStatus;

    private void Awake()
    {
        charList = GameObject.Find("Character List").GetComponent<CharacterList>();

        // A new UID is drawn on every Awake. Other scripts use it as the key for enabling and
        // disabling, so it only needs to stay fixed for the object's lifetime.
        UID = GenerateNewUID();
        characterName = name;

        if(playerStatus == PlayerStatuses.ActivePlayer || playerStatus == PlayerStatuses.PlayerControlled)
        {
            PauseMenu pauseScript = GameObject.Find("Pause Menu").GetComponent<PauseMenu>();
            pauseScript.keyboardMove = GetComponent<MoveController>();
            pauseScript.interactController = GetComponent<InteractController>();
            pauseScript.dialogueController = GetComponent<DialogueController>();
        }
    }

    public string GenerateNewUID()
    {
        string uid = "";
        char[] characters = { 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y', 'z',
        '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};

        // Eight draws from 36 symbols give 36^8 possible values. Duplicates between characters are
        // not rejected here.
        for(int i = 0; i < 8; i++)
        {
            uid += characters[Random.Range(0, characters.Length)];
        }
        
        return uid;
    }

    public void UpdateGameObjectName()
    {
        // An empty characterName leaves the object name unchanged. The last name is appended after
        // a space only when it is non-empty, so "Rose" and "Petal" give "Rose Petal".
        if(characterName.Length > 0)
        {
            gameObject.name = characterName;

            if(lastName.Length > 0)
            {
                gameObject.name += " " + lastName;
            }
        }
        
    }

    public enum PlayerStatuses
    {
        NPC = 0,
        PlayerControlled,
        ActivePlayer
    }
}
