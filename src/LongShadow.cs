using UnityEngine;

public class LongShadow : MonoBehaviour
{
    public Transform lightOrigin;
    public SpriteRenderer thisSprite;
    float maxAlpha;
    public float maxDistanceFromLight;

    void Awake()
    {
        // Taken before Update first writes the alpha, so the inspector alpha becomes the ceiling.
        maxAlpha = thisSprite.color.a;
    }

    void Start()
    {
        //Confusingly the X scale is the vertical one, since the sprite is in the non-default position by default.
        //If you fix that, you have to remember to do the animation as well since it was made with this sprite position.
        if(lightOrigin.position.x > transform.position.x )
        {
            // Decided once, so a light that moves later does not re-flip the sprite.
            GetComponentInChildren<SpriteRenderer>().flipY=true;
        }
    }

    void Update()
    {
        //Fade
        float distance = Vector2.Distance(this.transform.position, lightOrigin.position);
        if(distance < 0) distance = -distance;

        // Alpha is full at the light and zero at maxDistanceFromLight and beyond. With a maximum
        // of 10 and a distance of 4, it is 0.6 of maxAlpha.
        float nearness = Mathf.InverseLerp(maxDistanceFromLight, 0f, distance);
        float newAlpha = Mathf.Lerp(0f, maxAlpha, nearness);

        thisSprite.color = new Color(thisSprite.color.r, thisSprite.color.g, thisSprite.color.b, newAlpha);

        //Point

        Quaternion rot;
        rot = Quaternion.LookRotation(lightOrigin.transform.position - this.transform.position, transform.TransformDirection(Vector3.up));

        // Only the Z and W parts are kept, so the shadow turns in the 2D plane to face the light.
        this.transform.rotation = new Quaternion(0, 0, rot.z, rot.w);
    }
}
