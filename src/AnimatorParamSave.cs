/*
 * Remembers one Animator bool parameter so it can be restored when the object is re-enabled. Start
 * reads the bool's value, SetParam writes both the Animator and the stored copy, and OnEnable puts
 * the stored value back.
 */
using UnityEngine;

public class AnimatorParamSave : MonoBehaviour
{
    public string boolName;

    private Animator animator;
    public bool boolValue;

    void Start()
    {
        animator = GetComponent<Animator>();

        if (animator != null)
        {
            boolValue = animator.GetBool(boolName);
        }
    }

    private void OnEnable()
    {
        // Skipped on the first enable, because OnEnable runs before Start has fetched the
        // animator.
        if (animator != null)
        {
            animator.SetBool(boolName, boolValue);
        }
    }

    private void OnDisable()
    {
        
    }

    public void SetParam(bool enable)
    {
        animator.SetBool(boolName, enable);
        boolValue = enable;
    }
}
