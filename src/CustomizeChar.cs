/*
 * Connects a character customization panel to one attached character. AssignPonyReferences caches
 * the character's Identity and Appearance, and 0.1 s later CorrectUI fills the fields and marks
 * the panel warmed up; colour and part edits that arrive before then are dropped. Edits are passed
 * to Appearance, which stages them, and each edit notifies QFlagManager. DetachPonyReferences
 * commits the staged look, files and saves the character through CharacterList, and clears the
 * references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class CustomizeChar : MonoBehaviour
{
    public CharacterList characterList;
    public TransformCollection allColorCards;
    public MenuSelect menuSelect;

    public TMP_InputField nameField;
    public TMP_InputField lastNameField;
    public IconSwap genderButton;

    public List<Slider> bodySliders;
    public List<Slider> headSliders;
    public List<Slider> faceSliders;
    public List<Slider> maneSliders;
    public List<Slider> tailSliders;
    public List<Slider> traitSliders;

    [HideInInspector]
    public Transform pony;
    public Identity pIdentity; // So that we can check or change their identity stats to be used for saving, health, etc.
    public Appearance pAppearance;

    /// <summary>
    /// Set at the end of CorrectUI and cleared on detach; UpdatePony and UpdatePonyModel return
    /// early while it is false.
    /// </summary>
    bool warmedUp;

    public Color absorbedColor;

    public void TogglePanel()
    {
        if (pony != null)
        {
            pony.GetComponent<InteractController>().ToggleEngagement();
        }
    }

    public void AssignPonyReferences()
    {
        if (pony != null)
        {
            pIdentity = pony.GetComponent<Identity>();
            pAppearance = pony.GetComponent<Appearance>();
        }
        else
        {
            Debug.LogWarning("Customization panel is attempting to assign a character's model references, but there is no attached character.");
        }

        // Invoked by method name, so renaming CorrectUI breaks this call without a compile error.
        Invoke("CorrectUI", 0.1f);
    }

    public void DetachPonyReferences()
    {
        // Commits before filing so the saved data holds the panel's edits; the references are
        // cleared only after both steps.
        UpdateAppearanceScript();
        characterList.FileCharacterData(pIdentity);
        characterList.SaveList();
        pony = null;
        pIdentity = null;
        pAppearance = null;
        menuSelect.ToggleSafety(false);
        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);
        menuSelect.delayAutoHighlight = true;
        warmedUp = false;
    }

    /// <summary>
    /// UpdateAppearance only paints renderers, so the edited colours are read back from them into
    /// the stored fields, with the coat taken from the body renderer alone. ConfirmModel then
    /// commits the staged part IDs.
    /// </summary>
    public void UpdateAppearanceScript()
    {
        pAppearance.coatColor = pAppearance.body.color;
        pAppearance.irisColor = pAppearance.iris.color;
        pAppearance.maneColor = pAppearance.mane.color;
        pAppearance.sideManeColor = pAppearance.sideMane.color;
        pAppearance.beardColor = pAppearance.beard.color;
        pAppearance.mustacheColor = pAppearance.mustache.color;
        pAppearance.tailColor = pAppearance.tail.color;
        pAppearance.ConfirmModel();
    }

    /// <summary>
    /// Sets or clears the lock for childColor. A null or empty parentColor is stored as an empty
    /// string, and a part with no entry in colorLocks is ignored.
    /// </summary>
    public void UpdateAppearanceColorLocks(string parentColor, string childColor)
    {
        SuperDictionary target = pAppearance.colorLocks.Find(x => x.variableName == childColor);
        if (target != null)
        {
            if (!string.IsNullOrEmpty(parentColor))
            {
                target.variableData = parentColor;
            }
            else
            {
                target.variableData = "";
            }
        }
    }

    /// <summary>
    /// Each non-empty lock needs a card in allColorCards whose ColorManager.ponyPart matches its
    /// name and that has a ColorLock among its children.
    /// </summary>
    void LoadAppearanceColorLocks()
    {
        foreach (SuperDictionary colorLockIndex in pAppearance.colorLocks)
        {
            if (!string.IsNullOrEmpty(colorLockIndex.variableData))
            {
                allColorCards.objects.Find(x => x.GetComponent<ColorManager>().ponyPart == colorLockIndex.variableName).GetComponentInChildren<ColorLock>().ToggleLock(true, colorLockIndex.variableData);
            }
        }
    }

    public void CorrectUI()
    {
        nameField.text = pIdentity.characterName;
        lastNameField.text = pIdentity.lastName;
        // SwapIconImage gets 1 for male and 0 otherwise.
        genderButton.SwapIconImage(pIdentity.isMale ? 1 : 0);
        LoadAppearanceColorLocks();
        menuSelect.UpdateColorPickers();
        menuSelect.AutoHighlightButton();
        warmedUp = true;
    }

    /// <summary>
    /// Reads the stored colour fields rather than the renderers, so part colours show their last
    /// committed value; an unknown type leaves all three sliders at 1.
    /// </summary>
    public void UpdateColorSliders(ColorManager colorMan, string type)
    {
        float hue = 1;
        float sat = 1;
        float value = 1;

        switch (type)
        {
            case "Coat":
                Color.RGBToHSV(pAppearance.coatColor, out hue, out sat, out value);
                break;
            case "Iris":
                Color.RGBToHSV(pAppearance.irisColor, out hue, out sat, out value);
                break;
            case "Mane":
                Color.RGBToHSV(pAppearance.maneColor, out hue, out sat, out value);
                break;
            case "Side Mane":
                Color.RGBToHSV(pAppearance.sideManeColor, out hue, out sat, out value);
                break;
            case "Beard":
                Color.RGBToHSV(pAppearance.beardColor, out hue, out sat, out value);
                break;
            case "Mustache":
                Color.RGBToHSV(pAppearance.mustacheColor, out hue, out sat, out value);
                break;
            case "Tail":
                Color.RGBToHSV(pAppearance.tailColor, out hue, out sat, out value);
                break;
            case "Primary Highlight":
                Color.RGBToHSV(pAppearance.primaryHighlight, out hue, out sat, out value);
                break;
            case "Secondary Highlight":
                Color.RGBToHSV(pAppearance.secondaryHighlight, out hue, out sat, out value);
                break;
        }

        colorMan.slider_Hue.value = hue;
        colorMan.slider_Saturation.value = sat;
        colorMan.slider_Value.value = value;
    }

    public void UpdateDetailSliders(int subPanel)
    {
        if (subPanel == 5) // Voice category
        {
            foreach (Slider slider in traitSliders)
            {
                if (slider.name == "Voice Pitch")
                {
                    SpeechSynthesizer pSynth = pony.GetComponent<SpeechSynthesizer>();
                    float min = 1f;
                    float max = 9f;
                    float minPitch = 0.5f;
                    float maxPitch = 5f;
                    // Maps a pitch in 0.5..5 linearly onto the slider range 1..9: pitch 2.75 gives
                    // (2.25 / 4.5) × 8 + 1 = 5.
                    float newValue = ((((pSynth.voicePitch - minPitch) / (maxPitch - minPitch)) * (max - min)) + min);
                    slider.value = newValue;
                }
            }
        }
    }

    /// <summary>
    /// Inverse of the mapping in UpdateDetailSliders: slider value 5 gives (4 / 8) × 4.5 + 0.5 =
    /// 2.75. The result goes to both the SpeechSynthesizer and Appearance, and then a sample line
    /// plays.
    /// </summary>
    public void ModifyVoicePitch(float value)
    {
        SpeechSynthesizer pSynth = pony.GetComponent<SpeechSynthesizer>();
        float min = 1f;
        float max = 9f;
        float minPitch = 0.5f;
        float maxPitch = 5f;
        float newValue = ((((value - min) / (max - min)) * (maxPitch - minPitch)) + minPitch);
        pSynth.voicePitch = newValue;
        pAppearance.voicePitch = newValue;

        TryOutNewVoice();
    }

    /// <summary>
    /// The name fields are rewritten after any section, so an unknown section only refreshes them;
    /// Gender flips isMale whatever data holds.
    /// </summary>
    public void UpdateIdentity(string section, string data)
    {
        switch (section)
        {
            case "Name":
                pIdentity.characterName = data;
                pIdentity.UpdateGameObjectName();
                break;
            case "Last Name":
                pIdentity.lastName = data;
                pIdentity.UpdateGameObjectName();
                break;
            case "Gender":
                if (pIdentity.isMale)
                    pIdentity.isMale = false;
                else
                    pIdentity.isMale = true;
                break;
        }
        nameField.text = pIdentity.characterName;
        lastNameField.text = pIdentity.lastName;

        QFlagManager.TriggerFlag(gameObject, pony);
    }

    public void UpdatePony(Color newColor, string ponyPart)
    {
        if (!warmedUp)
            return;
        pAppearance.UpdateAppearance(newColor, ponyPart);
        QFlagManager.TriggerFlag(gameObject, pony);
    }

    public void UpdatePonyModel(int newPart, string ponyPart)
    {
        if (!warmedUp)
            return;
        pAppearance.UpdateModel(newPart, ponyPart);
        // Only voice changes play a sample line.
        if(ponyPart == "Voice")
            TryOutNewVoice();
        QFlagManager.TriggerFlag(gameObject, pony);
    }

    void TryOutNewVoice() // This part is separate from the main UpdatePonyModel method because we need to be able to use it when the player changes the Voice Pitch.
    {
        // Copies the staged voice ID into voiceID so the new choice is in place before the line is
        // spoken, without waiting for ConfirmModel.
        pAppearance.voiceID = pAppearance.holdVoiceID;

        string[] tryOutDialogues = new string[]
        {
            "Hey there, [my name]. How've [i]you[r] been?",
            "Whoa, look at this cool pony! Ahah...",
            "Well, well, well. [i]Look[r] who it is...",
            "Do re mi fa so la ti [i]do![r]",
            "[i]Ahem[r]... say, you come here often?",
            "Does anyone ever clean this thing?",
            "The quick brown fox jumps over the... [i]gah[r], what was it?"
        };

        // The int overload of Random.Range excludes its maximum, so the index runs from 0 to 6 and
        // any of the seven lines can be picked.
        string selectedText = tryOutDialogues[Random.Range(0, tryOutDialogues.Length)];

        pony.GetComponent<DialogueHandler>().PassDialogue(selectedText);
    }
}
