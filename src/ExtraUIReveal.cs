using UnityEngine;

public class ExtraUIReveal : MonoBehaviour //Script on Color Lock button
{
    //Assignment
    [Tooltip("The extra panel to reveal / hide.")] public Transform panel;

    /// <summary>
    /// Shows the panel when reveal is true and hides it otherwise.
    /// </summary>
    public void ToggleSecretPanel(bool reveal) //callback from "ColorCardCompiler" script.
    {
        if (reveal)
        {
            panel.gameObject.SetActive(true);
        }
        else
        {
            panel.gameObject.SetActive(false);
        }
    }
}
