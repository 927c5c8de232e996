/*
 * Runs the timed candy round. The first candy awarded while the HUD is hidden starts a round: it
 * reveals the HUD, hides the poster, fades the music and schedules ponies, the action music and
 * the timer. While timer is below 60, FixedUpdate counts down, drains sugar rush and spawns ponies
 * more often as time runs out. Sugar rush rises with each candy and doubles candy while full.
 * EndGame clears the ponies, saves any new record to PlayerPrefs and schedules the return to idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class HalloweenPonySpawner : MonoBehaviour
{
    public List<Transform> lanternSources = new List<Transform>();
    public List<Vector2> spawnPositions = new List<Vector2>();
    public Transform ponyPrefab;

    public ClearPonies ponyContainer;
    public Movement playerMovement;
    public Animator HUD;
    public TMP_Text timerText;
    public TMP_Text candyText;
    public Slider sugarRushSlider;
    public Animator sugarRushEffect;
    public Transform posterObject;
    public TMP_Text recordText;
    public MusicToogle jukebox;

    /// <summary>
    /// Raised and lowered by each pony's pathing brain. FixedUpdate stops spawning at 8.
    /// </summary>
    public int poniesInScene;
    float sugarRush;
    int candyRecord;
    public int totalCandy;
    /// <summary>
    /// A value of 60 or more means no round is running. StartTimer sets 59.999 to begin the
    /// countdown, and EndGame sets it back to 60.
    /// </summary>
    float timer;

    /// <summary>
    /// Set by EndGame and cleared 5 s later by DisableHUD. Candy from ponies that die during that
    /// window is not added to the finished score.
    /// </summary>
    bool doNotRecordScore;

    private void Start()
    {
        timer = 60f;
        candyRecord = PlayerPrefs.GetInt("PleaseDon'tModifyThisThanksYou", 0);

        if (candyRecord > 0)
        {
            recordText.text = candyRecord.ToString();
        }

    }

    public List<ColorPalette> palettes;

    private void FixedUpdate()
    {
        if (timer >= 60f)
            return;

        if (timer <= 0)
        {
            EndGame();
            return;
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the countdown follows game
        // time.
        timer -= Time.deltaTime;
        timerText.text = ((int)timer).ToString();

        // Each fixed step drains 0.001 of rush, so a rush set to 1.125 falls below 1 after about
        // 125 steps unless more candy arrives.
        AdjustSugarRush(-0.001f);

        if (poniesInScene >= 8)
        {
            return;
        }

        // Spawn chance per fixed step, by seconds left: 2% above 50, 4% from 40 to 50, 7% from 30
        // to 40, 10% from 20 to 30, 15% from 10 to 20 and 20% below 10.
        if (timer < 40)
        {
            if (timer < 20)
            {
                if (timer < 10)
                {
                    if (UnityEngine.Random.value > 0.8f)
                    {
                        SpawnPony();
                    }
                }
                else
                {
                    if (UnityEngine.Random.value > 0.85f)
                    {
                        SpawnPony();
                    }
                }
            }
            else
            {
                if (timer < 30)
                {
                    if (UnityEngine.Random.value > 0.9f)
                    {
                        SpawnPony();
                    }
                }
                else
                {
                    if (UnityEngine.Random.value > 0.93f)
                    {
                        SpawnPony();
                    }
                }
            }
        }
        else
        {
            if (timer < 50)
            {
                if (UnityEngine.Random.value > 0.96f)
                {
                    SpawnPony();
                }
            }
            else
            {
                if (UnityEngine.Random.value > 0.98f)
                {
                    SpawnPony();
                }
            }
        }
    }

    [ContextMenu("Force Pony Spawn")]
    public void SpawnPony()
    {
        // The int Random.Range excludes its upper bound, so any index in spawnPositions can be
        // picked. The list must not be empty.
        int positionID = UnityEngine.Random.Range(0, spawnPositions.Count);

        Transform newPony = Instantiate(ponyPrefab, spawnPositions[positionID], Quaternion.identity);
        newPony.parent = ponyContainer.transform;

        // Set right after Instantiate. The pathing brain's Start reads it later to count the pony.
        newPony.GetComponentInChildren<HalloweenPathingBrain>().ponySpawn = this;

        RandomizePony(newPony.GetComponent<Appearance>());

        LongShadow[] shadows = newPony.GetComponentsInChildren<LongShadow>();

        for (int i = 0; i < shadows.Length; i++)
        {
            // Each shadow takes the lantern with the same index, so there must be at least as many
            // lanternSources as shadows on the prefab.
            shadows[i].lightOrigin = lanternSources[i];
        }
    }

    public void AdjustCandy(int newCandy)
    {
        // A hidden HUD means the game is idle, so this candy starts a round. Ponies spawn at 3 s
        // and 5 s, the action music and sprint begin at 4 s, and the countdown starts at 7 s.
        // Invoke finds these methods by name.
        if (!HUD.gameObject.activeSelf)
        {
            HUD.gameObject.SetActive(true);
            HUD.Play("HUD Reveal");
            posterObject.gameObject.SetActive(false);
            jukebox.slideVolumeDown = true;

            totalCandy = 0;
            timerText.text = ((int)timer).ToString();
            Invoke("StartTimer", 7f);
            Invoke("BustSomeTunes", 4f);

            Invoke("SpawnPony", 3f);
            Invoke("SpawnPony", 5f);
        }

        if (doNotRecordScore)
            return;

        totalCandy += newCandy;
        AdjustSugarRush(0.1f);

        // Rush is raised before this test, so the candy that fills the bar can already count
        // double. While the slider value equals 1, a 5-candy spook gives 10.
        if (sugarRushSlider.value == 1f)
        {
            totalCandy += newCandy;
        }

        candyText.text = totalCandy.ToString();
    }

    void AdjustSugarRush(float adjustment)
    {
        float oldValue = sugarRush;
        // Capped at 1.125 so a full rush has a margin above 1 before it ends.
        sugarRush = Mathf.Clamp(sugarRush + adjustment, 0, 1.125f);
        sugarRushSlider.value = sugarRush;
        // Player speed runs from 20 at an empty bar up to 42.5 at 1.125. For example, 0.5 gives
        // 30.
        playerMovement.speed = 20 * (1 + sugarRushSlider.value);

        if (sugarRush >= 1f)
            sugarRushSlider.GetComponentsInChildren<Image>()[1].color = new Color(0.479f, 0.962f, 0.368f);
        else
            sugarRushSlider.GetComponentsInChildren<Image>()[1].color = new Color(1f, 1f, 1f);

        // Crossing up to 1 starts the rush and refills it to the 1.125 cap.
        if (oldValue < 1f && sugarRush >= 1f)
        {
            sugarRushSlider.GetComponent<AudioSource>().Play();
            sugarRushEffect.ResetTrigger("Rush");
            sugarRushEffect.SetTrigger("Rush");
            HUD.Play("x2 Reveal");
            sugarRush = 1.125f;
        }
        else if (oldValue > 1f && sugarRush < 1f)
        {
            // Dropping below 1 also costs another 0.5, leaving about 0.5, and never less than 0.
            sugarRush = Mathf.Max(sugarRush - 0.5f, 0f);
            HUD.Play("x2 Hide");
        }
        
    }

    void BustSomeTunes()
    {
        jukebox.GetComponentInChildren<NEWSoundAlbum>().PlaySound("Action");
        playerMovement.halloweenPermaSprint = true;
    }

    void BustSomeQuietTunes()
    {
        jukebox.GetComponentInChildren<NEWSoundAlbum>().PlaySound("Intro");
    }

    void StartTimer()
    {
        // Just under 60, so FixedUpdate's idle check no longer returns early.
        timer = 59.999f;

        // If no ponies are left by the time the countdown starts, one is spawned so the round is
        // not empty.
        if (ponyContainer.transform.childCount < 1)
        {
            SpawnPony();
        }
    }

    void DisableHUD()
    {
        HUD.Play("HUD Hide");
        doNotRecordScore = false;
    }

    void EndGame()
    {
        timer = 60;
        ponyContainer.ClearAll();
        // Clamps rush to 0, which also resets player speed to 20 and hides the x2 badge if a rush
        // was running.
        AdjustSugarRush(-10f);
        posterObject.gameObject.SetActive(true);
        playerMovement.halloweenPermaSprint = false;
        Invoke("BustSomeQuietTunes", 3f);
        Invoke("DisableHUD", 5f);
        // A pony spawned after the round lets the player start the next round by spooking it.
        Invoke("SpawnPony", 7f);

        if (totalCandy > candyRecord)
        {
            PlayerPrefs.SetInt("PleaseDon'tModifyThisThanksYou", totalCandy);
            candyRecord = totalCandy;
            recordText.text = totalCandy.ToString();
        }

        doNotRecordScore = true;
    }

    void RandomizePony(Appearance appearance)
    {
        int paletteID = UnityEngine.Random.Range(0, palettes.Count);
        // Drawing without replacement from 0, 1 and 2 gives a shuffle. Coat, iris and mane each
        // take a different palette slot.
        List<int> remainingIDs = Enumerable.Range(0,3).ToList();
        List<int> colorIDList = new List<int>();

        for (int i = 0; i < 3; i++)
        {
            int randomID = UnityEngine.Random.Range(0, remainingIDs.Count);
            colorIDList.Add(remainingIDs[randomID]);
            remainingIDs.RemoveAt(randomID);
        }

        // Mane, side mane and tail share a style from 1 to 3. The chest is 0 or 1, and a horn
        // comes one time in four.
        int fabulousID = UnityEngine.Random.Range(1, 4);
        int chestID = UnityEngine.Random.Range(0, 2);
        int hornID = 0;

        if (UnityEngine.Random.value < 0.25f)
        {
            hornID = 1;
        }

        // Lashes are set only on ponies without a horn; a horned pony keeps the prefab's lashesID.
        if (hornID == 0)
        {
            appearance.lashesID = 1;
        }

        appearance.coatColor = palettes[paletteID].colors[colorIDList[0]];
        appearance.irisColor = palettes[paletteID].colors[colorIDList[1]];
        appearance.maneColor = palettes[paletteID].colors[colorIDList[2]];
        appearance.sideManeColor = palettes[paletteID].colors[colorIDList[2]];
        appearance.tailColor = palettes[paletteID].colors[colorIDList[2]];

        appearance.maneID = fabulousID;
        appearance.sideManeID = fabulousID;
        appearance.tailID = fabulousID;

        appearance.chestID = chestID;
        appearance.headID = hornID;

        appearance.TotalUpdate();
    }
}
