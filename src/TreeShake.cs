/*
 * Sways the object around z like an oscillator: speed accelerates toward whichever random target
 * lies ahead, the target flips side once passed, and the shown angle is clamped to plus or minus
 * 25 degrees. The base speed comes from the Wind component on the object named Environment, and
 * ShakeBurst raises it to 75 for one second.
 */
using UnityEngine;

public class TreeShake : MonoBehaviour
{
    public float shakeSpeed;
    float currentSpeed;
    float targetRotZ;
    float currentRotZ;
    Wind windScript;

    public bool shaking;

    void Awake()
    {
        windScript = GameObject.Find("Environment").GetComponent<Wind>();
    }
    void Start()
    {
        targetRotZ = Random.Range(1f, 2f);
        currentSpeed = 0f;
        shakeSpeed = windScript.windSpeed;
    }

    bool passedClamp;
    void Update()
    {
        if(!passedClamp && currentRotZ > 24 || currentRotZ < -24)
        {
            targetRotZ = -targetRotZ;
            passedClamp = true;
        }
        else if(currentRotZ > -1 && currentRotZ < 1)
        {
            passedClamp = false;
        }
        //Shake one way
        if(currentRotZ < targetRotZ)
        {
            if(0 > targetRotZ) targetRotZ = Random.Range(1f, 2f);
            //Do acceleration until the target is reached
            if(currentSpeed < shakeSpeed) currentSpeed += Time.deltaTime * shakeSpeed;
            // currentSpeed keeps momentum from the previous direction, so the angle keeps moving
            // past the small target before turning back.
            currentRotZ += Time.deltaTime * currentSpeed;
        }
        //Shake the other way
        else
        {
            if(0 < targetRotZ) targetRotZ = Random.Range(-1f, -2f);
            //Do acceleration until the target is reached
            if(currentSpeed > -shakeSpeed) currentSpeed -= Time.deltaTime * shakeSpeed;
            currentRotZ += Time.deltaTime * currentSpeed;
        }
        transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp(value: currentRotZ, min: -25f, max: 25f));
    }

    public void ShakeBurst()
    {
        if(!shaking)
        {
            shakeSpeed = 75f;
            shaking = true;
            // The delayed self-call takes the else branch, restoring the wind speed after one
            // second.
            Invoke("ShakeBurst", 1.0f); //Shakes for some time, then stops and goes back to normal
        }
        else
        {
            shakeSpeed = windScript.windSpeed;
            shaking = false;
        }
    }
}
