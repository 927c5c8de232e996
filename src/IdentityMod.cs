/*
 * Passes the name fields to CustomizeChar.UpdateIdentity. An empty first name is replaced by
 * Wanderer in the field itself before it is passed, and gender is passed with a null value.
 */
using UnityEngine;
using TMPro;

public class IdentityMod : MonoBehaviour
{
    //Assignment
    public CustomizeChar customizeChar;
    public TMP_InputField nameInput;
    public TMP_InputField lastNameInput;

    public void ChangeName()
    {
        if (string.IsNullOrEmpty(nameInput.text))
        {
            nameInput.text = "Wanderer";
        }
        
        customizeChar.UpdateIdentity("Name", nameInput.text);
    }

    public void ChangeLastName()
    {
        customizeChar.UpdateIdentity("Last Name", lastNameInput.text);
    }

    public void ChangeGender()
    {
        customizeChar.UpdateIdentity("Gender", null);
    }
}
