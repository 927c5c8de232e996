/*
 * Shows one hint at a time. SetNewHint fills in the text, schedules DisplayHint after a delay, and
 * arranges a clear either when a named input action is performed or ten seconds after display.
 * DisplayHint and ClearHint only nudge the alphas just inside the open range; Update does the
 * actual fade, and only while an alpha lies strictly between zero and its maximum. The reverseFade
 * flag is shared by all three: it picks the fade direction and stops a pending display after a
 * clear.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem;

public class HintManager : MonoBehaviour //Universal Hint box, called by "TimedHint"
{
    //Assignment
    public Image hintBG;
    public TMP_Text hintText;
    public PlayerInput playerInput; //assigned from MorseInput script.
    private InputAction actionRef;
    private bool reverseFade = false;
    private float maxOpacity;
    public float fadeSpeed;

    void Awake()
    {
        maxOpacity = hintBG.color.a;
    }

    public void SetNewHint(float delay, string hint, string actionName = null)
    {
        // Reset so that an earlier clear does not suppress the delayed DisplayHint for this hint.
        reverseFade = false;

        Invoke("DisplayHint", delay);
        
        string newHint = hint;
        //Check for * symbols in hints that contain input action names
        if (newHint.ToCharArray().Contains('*'))
        {
            // Only the first '*' is replaced. The action's first binding is read for keyboard and
            // mouse and its second for gamepad, so actionName must be passed and the bindings kept
            // in that order.
            int index = newHint.IndexOf('*');
            string replacement;
            switch(playerInput.currentControlScheme)
            {
                default:
                    replacement = "Unknown Button";
                    break;

                case "KeyboardMouse":
                    replacement = playerInput.currentActionMap.FindAction(actionName, false).bindings[0].ToDisplayString();
                    break;
                
                case "Gamepad":
                    replacement = playerInput.currentActionMap.FindAction(actionName, false).bindings[1].ToDisplayString();
                    break;
            }

            // Expands short display strings into full names; any other string is inserted as it
            // is.
            switch(replacement) //add more here if we ever use a different binding
            {
                case "LMB":
                    replacement = "Left Mouse Button";
                    break;

                case "RMB":
                    replacement = "Right Mouse Button";
                    break;

                case "LB":
                    replacement = "Left Bumper";
                    break;

                case "RB":
                    replacement = "Right Bumper";
                    break;

                case "LT":
                    replacement = "Left Trigger";
                    break;

                case "RT":
                    replacement = "Right Trigger";
                    break;
            }

            newHint = newHint.Remove(index, 1);
            newHint = newHint.Insert(index, replacement);
        }
        
        hintText.text = newHint;

        // The previous hint's timed clear and action no longer apply to this one.
        CancelInvoke("ClearHint");
        if (actionRef != null) actionRef.performed -= TriggerClearHint;

        if (actionName != null)
        {
            actionRef = playerInput.currentActionMap.FindAction(actionName, false);
            actionRef.performed += TriggerClearHint;
        }
        else
        {
            // Counted from this call, so the hint stays about ten seconds after it appears.
            Invoke("ClearHint", 10 + delay);
        }
    }

    private void DisplayHint()
    {
        if (reverseFade)
        {
            return;
        }

        // Alpha 0.001 is just above zero, which lets Update begin fading in.
        hintBG.color = new Color(hintBG.color.r, hintBG.color.g, hintBG.color.b, 0.001f);
        hintText.color = new Color(hintText.color.r, hintText.color.g, hintText.color.b, 0.001f);
        hintBG.gameObject.SetActive(true);
        hintText.gameObject.SetActive(true);
    }

    private void TriggerClearHint(InputAction.CallbackContext context)
    {
        if (context.performed == false)
        {
            return;
        }

        ClearHint();
    }

    private void ClearHint()
    {
        reverseFade = true;
        // Just below the maximums, so Update begins fading out. If this runs before the delayed
        // display, reverseFade makes DisplayHint return without showing.
        hintBG.color = new Color(hintBG.color.r, hintBG.color.g, hintBG.color.b, maxOpacity - 0.001f);
        hintText.color = new Color(hintText.color.r, hintText.color.g, hintText.color.b, 0.999f);

        if (actionRef != null)
        {
            actionRef.performed -= TriggerClearHint;
        }
    }

    void Update()
    {
        // Example: with maxOpacity 0.8 and fadeSpeed 2, the background fades in over about 0.4
        // seconds and stops once alpha reaches 0.8 or drops to zero. The text fades toward alpha 1
        // at the same rate.
        if (hintBG.color.a > 0 && hintBG.color.a < maxOpacity)
        {
            if (reverseFade == false)
            {
                hintBG.color = new Color(hintBG.color.r, hintBG.color.g, hintBG.color.b, hintBG.color.a + fadeSpeed * Time.deltaTime);
            }
            else
            {
                hintBG.color = new Color(hintBG.color.r, hintBG.color.g, hintBG.color.b, hintBG.color.a - fadeSpeed * Time.deltaTime);
            }
        }

        if (hintText.color.a > 0 && hintText.color.a < 1)
        {
            if (reverseFade == false)
            {
                hintText.color = new Color(hintText.color.r, hintText.color.g, hintText.color.b, hintText.color.a + fadeSpeed * Time.deltaTime);
            }
            else
            {
                hintText.color = new Color(hintText.color.r, hintText.color.g, hintText.color.b, hintText.color.a - fadeSpeed * Time.deltaTime);
            }
        }
    }
}
