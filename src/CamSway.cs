/*
 * Makes the player camera drift and rock. Its local position eases toward a target that flips
 * between y 0.1 and -0.1, with a new random x each time it is reached. Its z rotation swings back
 * and forth at a speed that builds toward the wind speed divided by windReduction. The wind speed
 * comes from the Wind component on the object named "Environment" and is sampled again each time
 * the swing turns.
 */
using UnityEngine;

public class CamSway : MonoBehaviour
{
    Vector3 velocity = Vector3.zero;

    [HideInInspector] public float shakeSpeed;
    public float windReduction;
    private float currentSpeed, targetRotZ, currentRotZ;
    private float targetSwayX, targetSwayY, currentSwayX, currentSwayY;
    private Vector3 targetPos;
    public Camera playerCam;
    private Wind windScript;

    private void Awake()
    {
        // The scene needs an object named Environment carrying a Wind component; otherwise
        // GameObject.Find or GetComponent yields nothing and Awake throws.
        windScript = GameObject.Find("Environment").GetComponent<Wind>();
    }

    private void Start()
    {
        currentSpeed = 0f;
        shakeSpeed = windScript.windSpeed;
        targetSwayY = 0.1f;
        targetSwayX = Random.Range(-0.1f, 0.1f); // furthest x distance away
        targetPos = new Vector3(targetSwayX, targetSwayY, -10f);
        targetRotZ = Random.Range(0.01f, 0.2f);
    }

    private void Update()
    {
        // 0.03 is the arrival tolerance; SmoothDamp with a 2 s smooth time approaches slowly, so
        // waiting for an exact match would take very long.
        if (Vector3.Distance(playerCam.transform.localPosition, targetPos) < 0.03f)
        {
            targetSwayY = -targetSwayY;
            targetSwayX = Random.Range(-0.1f, 0.1f);
            targetPos = new Vector3(targetSwayX, targetSwayY, -10f);
        }

        // Swinging positive: if targetRotZ is still negative from the last swing, a new positive
        // target and a fresh wind speed are picked, and the speed ramps up until it reaches
        // shakeSpeed / windReduction.
        if (currentRotZ < targetRotZ)
        {
            if (0f > targetRotZ)
            {
                targetRotZ = Random.Range(0.01f, 0.2f);
                shakeSpeed = windScript.windSpeed;
            }
            if (currentSpeed < shakeSpeed / windReduction)
            {
                currentSpeed += Time.deltaTime * (shakeSpeed / windReduction);
            }
            currentRotZ += Time.deltaTime * currentSpeed;
        }

        else
        {
            // Mirror case: once currentRotZ reaches the positive target, a negative target between
            // -0.01 and -0.2 is picked. Because currentSpeed has to ramp down through zero, the
            // rotation overshoots the target before turning back.
            if (0f < targetRotZ)
            {
                targetRotZ = Random.Range(-0.01f, -0.2f);
                shakeSpeed = windScript.windSpeed;
            }
            if (currentSpeed > -shakeSpeed / windReduction)
            {
                currentSpeed -= Time.deltaTime * (shakeSpeed / windReduction);
            }
            currentRotZ += Time.deltaTime * currentSpeed;
        }
        playerCam.transform.localPosition = Vector3.SmoothDamp(playerCam.transform.localPosition, targetPos, ref velocity, 2f);
        // The rotation is set in world space, replacing any rotation inherited from the parent.
        playerCam.transform.rotation = Quaternion.Euler(0f, 0f, currentRotZ);
    }
}
