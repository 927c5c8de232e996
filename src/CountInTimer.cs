/*
 * Shows a countdown number. Each CountDown call lowers it by one and plays a tick. The call made
 * at 1 fires runWhenFinished, hides the first child and, if metronome is set, starts a tick every
 * second.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class CountInTimer : MonoBehaviour
{
    public TMP_Text secondsText;
    AudioSource tickSpeaker;
    public bool metronome;
    public int secondsTill;
    public UnityEvent runWhenFinished;

    private void Awake()
    {
        tickSpeaker = GetComponent<AudioSource>();
    }

    private void Start()
    {
        // A start value below 1 finishes at once, without showing a number.
        if (secondsTill < 1)
        {
            CountDown();
        }
        else
        {
            secondsText.text = secondsTill.ToString();
        }
    }

    public void CountDown()
    {
        // Starting from 3, two calls show 2 and then 1, and the third call finishes.
        if (secondsTill > 1)
        {
            secondsTill--;
            secondsText.text = secondsTill.ToString();
            tickSpeaker.Play();
        }
        else
        {
            runWhenFinished.Invoke();
            transform.GetChild(0).gameObject.SetActive(false);
            if (metronome) InvokeRepeating("MetronomeTick", 0f, 1f);
        }
    }

    private void MetronomeTick()
    {
        tickSpeaker.Play();
    }
}
