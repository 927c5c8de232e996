/*
 * Passes this item's label to DropdownLinkHandler.TravelToLink, which shows the sub-panel with
 * that name. Start looks up the handler four parents above; a false call or a missing handler does
 * nothing.
 */
using UnityEngine;
using TMPro;

public class SubMenuDropdownLink : MonoBehaviour
{
    TMP_Text thisText;
    public DropdownLinkHandler dropdownLH;

    void Awake()
    {
        thisText = GetComponentInChildren<TMP_Text>();
    }

    void Start()
    {
        dropdownLH = this.transform.parent.parent.parent.parent.GetComponent<DropdownLinkHandler>();
    }

    public void PassLink(bool enable)
    {
        if (enable == false || dropdownLH == null)
        {
            return;
        }
        
        dropdownLH.TravelToLink(thisText.text);
    }
}
