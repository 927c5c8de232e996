/*
 * Handles a pony's fright. When a collider tagged Spook enters the pony's trigger, the pony stops,
 * looks terrified and shows an exclamation mark. After 0.75 s it bursts into smoke, adds 5 candy
 * and dies. FailurePuff is the other ending, used when ponies are cleared: it makes smoke with no
 * reward.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class HalloweenFearBrain : MonoBehaviour
{
    /// <summary>
    /// Set by the first spook or failure, so each pony reacts once and calls DieSelf once.
    /// </summary>
    bool awareOfMare;

    public Transform exclaim;
    public Transform question;
    public Transform smokePuff;

    [HideInInspector]
    public HalloweenPonySpawner ponySpawn;
    public Movement movement;
    public HalloweenPathingBrain pathingBrain;
    public EyeEmote eyeEmote;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag != "Spook" || awareOfMare)
        {
            return;
        }

        awareOfMare = true;
        movement.speed = 0;
        eyeEmote.ChangeEyeEmote("Terrified");

        Transform clone = Instantiate(exclaim, transform.position, Quaternion.identity, transform);
        clone.position = new Vector2(transform.position.x, transform.position.y + 1);
        Invoke("SuccessPuff", 0.75f);

        Destroy(clone.gameObject, 1f);
    }

    void SuccessPuff()
    {
        Transform clone = Instantiate(smokePuff); ;
        clone.position = transform.position;
        // Only the success puff switches on its first child, which is what sets it apart from the
        // failure puff.
        clone.transform.GetChild(0).gameObject.SetActive(true);
        ponySpawn.AdjustCandy(5);

        Destroy(clone.gameObject, 3f);
        pathingBrain.DieSelf(0.25f);
    }

    public void FailurePuff()
    {
        // A pony whose success puff has run is already dying; a pending one is called off.
        if (awareOfMare && !IsInvoking("SuccessPuff")) return;
        CancelInvoke("SuccessPuff");
        awareOfMare = true;

        Transform clone = Instantiate(smokePuff); ;
        clone.position = transform.position;

        Destroy(clone.gameObject, 3f);
        pathingBrain.DieSelf(0.25f);
    }
}
