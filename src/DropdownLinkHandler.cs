using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DropdownLinkHandler : MonoBehaviour
{
    TMP_Dropdown dropdown;

    //Assignment
    public Image arrow;
    public int activeMenu;
    /// <summary>
    /// Holds one remembered sub-panel index per menu and must have an entry for every menu index.
    /// </summary>
    public List<int> activeSubMenu = new(); //when the new ReadAppearance is called, by Index. We need to take the index from subMenuIndex, not from the dropdown because the latter causes a bug by refreshing the shown value
    public List<DropdownItemList> menuLinkList;
    private int newMenuIndex;
    
    void Awake()
    {
        dropdown = GetComponent<TMP_Dropdown>();
    }

    void Start()
    {
        RepopulateDropdownList(0);
    }

    //Menu Management
        //Dropdown
    public void RepopulateDropdownList(int menuIndex) //Triggered by MenuIndex change.
    {
        activeMenu = menuIndex;

        if (dropdown == null)
        {
            return;
        }

        dropdown.ClearOptions();
        dropdown.AddOptions(menuLinkList[menuIndex].menuLinks);
        
        // Fewer than two entries leaves nothing to choose, so the dropdown and its arrow are
        // disabled.
        if (menuLinkList[menuIndex].menuLinks.Count < 2)
        {
            dropdown.interactable = false;
            arrow.enabled = false;
        }
        else
        {
            dropdown.interactable = true;
            arrow.enabled = true;
        }
            
        dropdown.value = activeSubMenu[activeMenu];
        dropdown.RefreshShownValue();
    }

    //Item Link Nav
    public void TravelToLink(string subMenuName) //Triggered by SubMenuDropdownLink
    {
        Transform panel;
        foreach (Transform subPanel in menuLinkList[activeMenu].menuPanels)
        {
            subPanel.gameObject.SetActive(false);
        }

        // Panels are matched by GameObject name against the link text, so these must be identical.
        panel = menuLinkList[activeMenu].menuPanels.Find(x => x.name == subMenuName);
        panel.gameObject.SetActive(true);
        newMenuIndex = menuLinkList[activeMenu].menuPanels.IndexOf(panel);

        // Writing the dropdown value is put off by a short delay instead of done straight away.
        Invoke("ManuallyGetValue", 0.001f);
        menuLinkList[activeMenu].menuPanels.Find(x => x.name == subMenuName).gameObject.SetActive(true);
    }

    public void ManuallyGetValue()
    {
        dropdown.value = newMenuIndex;
        activeSubMenu[activeMenu] = newMenuIndex;
    }
}
