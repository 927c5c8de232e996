/*
 * While the wrapping button is selected, tints the input field grey and lets Jump or Submit move
 * selection into the field. When neither the button nor the field is selected, the field turns
 * white again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class TextFieldNav : MonoBehaviour
{
    Button button;
    TMP_InputField inputField;
    Image inputFieldImage;

    void Awake()
    {
        button = GetComponent<Button>();
        inputField = GetComponentInChildren<TMP_InputField>();
        inputFieldImage = inputField.GetComponent<Image>();
    }

    void Update()
    {
        if (button.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            inputFieldImage.color = new Color(0.8314f, 0.8314f, 0.8314f);

            if (Input.GetButtonDown("Jump") || Input.GetButtonDown("Submit"))
            {
                inputField.Select();
            }
        }
        else if (inputField.gameObject != EventSystem.current.currentSelectedGameObject)
        {
            inputFieldImage.color = Color.white;
        }
    }

    public void ReSelectContainer() //Callback from inputfield, ends input edit.
    {
        // Drops any pending reselect so only one runs, then reselects the button at the end of the
        // current frame.
        StopAllCoroutines();
        StartCoroutine(ReSelectOnFrameUpdate());
    }

    IEnumerator ReSelectOnFrameUpdate()
    {
        yield return new WaitForEndOfFrame();
        button.Select();
    }
}
