using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//Script on color cards - take file to exclude and original file list. Let the script remove itself from the original file list and copy that into the new compiled list. Called by ExtraUIReveal.

public class ColorCardCompiler : MonoBehaviour
{
    //Assignment
    public ColorManager cardToExclude;
    public TransformCollection cardCollection;
    public UISelectionListener selectionListener;
    public ColorLock colorLock;

    //Prefkit
    public Transform buttonParent;
    public Transform buttonPrefab;

    //Internal
    private List<Transform> buttons = new();
    private string cardToExcludeName;

    void Awake()
    {
        // The excluded part name is cached once, so changing cardToExclude.ponyPart after Awake
        // has no effect on which card is skipped.
        cardToExcludeName = cardToExclude.ponyPart;
    }

    /// <summary>
    /// Rebuilds the lock-target buttons from scratch each call, one per colour card other than this
    /// one, and re-registers them with the selection listener.
    /// </summary>
    public void CompileNewLockList()
    {
        //World Data
        foreach (Transform button in buttons)
        {
            // Old buttons are taken out of the listener before being destroyed so it never keeps
            // references to destroyed objects.
            if (selectionListener != null)
            {
                selectionListener.uIElements.Remove(button.GetComponent<Button>());
            }
            Destroy(button.gameObject);
        }
        buttons.Clear();

        bool selectFirst = true;

        foreach (Transform colorCard in cardCollection.objects)
        {
            // Cards are matched by ponyPart, so any other card sharing the excluded part name is
            // also left out.
            if (colorCard.GetComponent<ColorManager>().ponyPart != cardToExcludeName)
            {
                Transform newButton = Instantiate(buttonPrefab, buttonParent);
                buttons.Add(newButton);
                
                //Set its label
                newButton.GetComponentInChildren<TMP_Text>().text = colorCard.GetComponent<ColorManager>().ponyPart;

                //Action 1: Sound & Highlight Listener
                newButton.GetComponent<Button>().onClick.AddListener(() => { selectionListener.RunEvent(); });

                //Action 2: Engage Lock
                newButton.GetComponent<Button>().onClick.AddListener(() => { EngageLock(newButton.GetComponentInChildren<TMP_Text>().text); });

                //Action 3: Track in selection listener
                if (selectionListener != null)
                {
                    selectionListener.uIElements.Add(newButton.GetComponent<Button>());
                }

                // Only the first created button receives focus; if every card is excluded nothing
                // is selected.
                if (selectFirst)
                {
                    newButton.GetComponent<Button>().Select();
                    selectFirst = false;
                }
            }
        }

        selectionListener.enabled = true;
    }

    public void EngageLock(string colorName)
    {
        colorLock.ToggleLock(true, colorName);
    }
}
