using UnityEngine;
using TMPro;

//This script is only on the top leftmost menu item (whatever comes first). Called by IdentityMod.

public class PushItemToTop : MonoBehaviour
{
    public void PushUp()
    {
        // Using childCount as the index moves this item to the last sibling position.
        int siblingIndex = this.transform.parent.childCount;
        this.transform.SetSiblingIndex(siblingIndex);
    }
}
