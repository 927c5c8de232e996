/*
 * Builds a ring of up to six reply entries for a dialogue line. Slot 0 is the goodbye entry and
 * slots 1 to 5 hold the first five responses, each an instance of EntryPrefab placed at a fixed
 * position. responseBorders keeps each entry's Animator at the same index as Entries, so
 * HighlightEntry can light one slot by number. CloseMenu destroys the entries, after which
 * OpenMenu can build a new set.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RadialMenu : MonoBehaviour
{    
    [SerializeField] private GameObject EntryPrefab;
    [SerializeField] private float Radius;

    /// <summary>
    /// Created in Start; OpenMenu and CloseMenu need Start to have run.
    /// </summary>
    List<RadialMenuEntry> Entries;
    public List<Animator> responseBorders;

    public int randomGoodbye;


    void Start()
    {
        Entries = new List<RadialMenuEntry>();
    }

    /// <summary>
    /// Each new entry is parented to this transform and appended, so its slot is its index in
    /// Entries.
    /// </summary>
    void AddEntry(string label)
    {
        RadialMenuEntry entry = Instantiate(EntryPrefab, transform).GetComponent<RadialMenuEntry>();
        entry.SetLabel(label);

        Entries.Add(entry);
    }

    public void OpenMenu(DialogueHandler dh)
    {
        // Any existing child of the "Radial Response" object means a menu is already up, so
        // nothing is rebuilt. Destroy is deferred to the end of the frame, so reopening in the
        // same frame as CloseMenu also returns here.
        foreach (Transform child in GameObject.Find("Radial Response").transform)
        {
            return;
        }
        responseBorders.Clear();

        // i = -1 makes slot 0 and each later i makes slot i + 1. With 3 responses, i runs from -1
        // to 2 for four entries; with 7, it stops at 4 for six entries; with none, only slot 0 is
        // made.
        for (int i = -1; i < 5 && i < dh.activeLine.responses.Length; i++)
        {
            if (i == -1)
            {
                // After the partner's goodbye or interruption the goodbye entry is left out, but
                // its slot is kept (hidden) so the replies still line up with Entries[i + 1].
                if (dh.chatPartner.activeLine.tag != "Goodbye" && dh.chatPartner.activeLine.tag != "Interruption")
                {
                    AddEntry("[Say Goodbye]");
                    // Widens both first Images of the goodbye entry to 1450 by 155.
                    Entries[0].GetComponentsInChildren<Image>()[0].rectTransform.sizeDelta = new Vector2(1450, 155);
                    Entries[0].GetComponentsInChildren<Image>()[1].rectTransform.sizeDelta = new Vector2(1450, 155);
                    responseBorders.Add(Entries[i + 1].GetComponent<Animator>());
                    // Border tint comes from the partner's primaryHighlight.
                    responseBorders[i + 1].GetComponentsInChildren<Image>()[1].color = dh.chatPartner.GetComponent<Appearance>().primaryHighlight;
                }
                else
                {
                    AddEntry("");
                    Entries[0].gameObject.SetActive(false);
                    responseBorders.Add(Entries[0].GetComponent<Animator>());
                }
            }
            else if (dh.isSpeaker)
            {
                // Responses are only listed when this handler is the speaker; otherwise only slot
                // 0 exists.
                AddEntry(dh.activeLine.responses[i].line.ToString());
                responseBorders.Add(Entries[i + 1].GetComponent<Animator>());
                responseBorders[i + 1].GetComponentsInChildren<Image>()[1].color = dh.chatPartner.GetComponent<Appearance>().primaryHighlight;
            }
        }
        AlignEntries();
    }

    /// <summary>
    /// 0 to 5 lights that slot, provided Entries has one there, and clears every other border; any
    /// other number clears all.
    /// </summary>
    public void HighlightEntry(int entryNum)
    {
        switch (entryNum)
        {
            case 0:
                for (int i = 0; i < responseBorders.Count; i++)
                {
                    if (i != 0)
                        responseBorders[i].SetBool("Highlighted", false);
                    else if (Entries.Count > 0)
                        responseBorders[0].SetBool("Highlighted", true);
                }
                break;

            case 1:
                for (int i = 0; i < responseBorders.Count; i++)
                {
                    if (i != 1)
                        responseBorders[i].SetBool("Highlighted", false);
                    else if (Entries.Count > 1)
                        responseBorders[1].SetBool("Highlighted", true);
                }
                break;

            case 2:
                for (int i = 0; i < responseBorders.Count; i++)
                {
                    if (i != 2)
                        responseBorders[i].SetBool("Highlighted", false);
                    else if (Entries.Count > 2)
                        responseBorders[2].SetBool("Highlighted", true);
                }
                break;

            case 3:
                for (int i = 0; i < responseBorders.Count; i++)
                {
                    if (i != 3)
                        responseBorders[i].SetBool("Highlighted", false);
                    else if (Entries.Count > 3)
                        responseBorders[3].SetBool("Highlighted", true);
                }
                break;

            case 4:
                for (int i = 0; i < responseBorders.Count; i++)
                {
                    if (i != 4)
                        responseBorders[i].SetBool("Highlighted", false);
                    else if (Entries.Count > 4)
                        responseBorders[4].SetBool("Highlighted", true);
                }
                break;

            case 5:
                for (int i = 0; i < responseBorders.Count; i++)
                {
                    if (i != 5)
                        responseBorders[i].SetBool("Highlighted", false);
                    else if (Entries.Count > 5)
                        responseBorders[5].SetBool("Highlighted", true);
                }
                break;


            default:
                foreach (Animator border in responseBorders)
                {
                    border.SetBool("Highlighted", false);
                }
                break;
        }
    }

    public void CloseMenu()
    {
        // Same lookup as OpenMenu; responseBorders is left as is until the next OpenMenu clears
        // it.
        foreach (Transform child in GameObject.Find("Radial Response").transform)
        {
            Destroy(child.gameObject);
        }
        Entries.Clear();
    }

    /// <summary>
    /// Fixed layout: slot 0 is top centre and 1 is bottom centre, 2 and 4 sit on the right, and 3
    /// and 5 on the left, with the upper pair at y 177 and the lower pair at y -122.
    /// </summary>
    void AlignEntries()
    {
        float x = 0; float y = 0;

        for (int i = 0; i < Entries.Count; i++)
        {
            switch (i)
            {
                case 0:
                    y = 405;
                    x = 0;
                    break;

                case 2:
                    y = 177;
                    x = 958;
                    break;

                case 3:
                    y = 177;
                    x = -958;
                    break;

                case 1:
                    y = -421;
                    x = 0;
                    break;

                case 4:
                    y = -122;
                    x = 958;
                    break;

                case 5:
                    y = -122;
                    x = -958;
                    break;

            }
            // anchoredPosition is a Vector2, so the z of 100 is dropped.
            Entries[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(x, y, 100);
        }
    }
}
