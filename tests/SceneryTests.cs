/*
 * Checks scenery, camera, sound and menu behaviour in the loader and the Main scene. Most steps go
 * through Do, whose commands move, wait, press, click, set text or show an object, and whose
 * returned log is asserted on. Other steps call components found with At and then wait, since
 * fades and animations play out over time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneryTests : GameTest
{
    static T At<T>(string path) where T : Component => Find<T>(path);
    // From the start: east through the orchard to the lookout (26, 5).
    string ToLookout(float east = 6.8f) => Do($"move 1 0 {east}", "move 0 1 1.3");

    /// <summary>
    /// Start(null) leaves the game in the Loader scene. One second in, the ready event has fired
    /// once and logged its line; Credits follows within 0.6 s more without firing it again, and
    /// Main within six.
    /// </summary>
    [Fact]
    public void TheLoaderHoldsAtNinetyFiresReadyOnceAndSwitchesAfterItsDelay()
    {
        Start(null);
        int ready = 0;
        At<GameJamLoader>("Loader").ready.AddListener(() => ready++);
        string held = Do("wait 1");
        Assert.Equal(1, ready);
        Assert.Contains("\"UI/Ready\": Here we go!", held);
        Assert.Equal("Loader", SceneManager.GetActiveScene().name);

        Assert.Contains("== scene: Credits ==", Do("wait 0.6"));
        Assert.Equal(1, ready);
        Assert.Contains("== scene: Main ==", Do("wait 6"));
    }

    [Fact]
    public void TheCameraFollowsThePlayerAndTheLookoutTurnsAndZoomsIt()
    {
        Start();
        var crane = Host.Find("Camera Crane").transform;
        var cam = At<Camera>("Camera Crane/Main Camera");
        Do("move 1 0 1");
        // The crane trails the player: after a short walk east it has passed x 1 but not reached
        // the player.
        Assert.InRange(crane.position.x, 1f, Find<Transform>("Player").position.x);

        ToLookout(5.8f);
        Do("wait 2");
        // The cast to Vector2 drops z, so only the crane's x and y are compared with the point it
        // settles on at the lookout.
        Assert.True(Vector2.Distance(crane.position, new Vector2(28, 8)) < 0.2f, crane.position.ToString());
        Assert.InRange(cam.orthographicSize, 6.5f, 7f);
        Assert.NotEqual(0f, cam.transform.localPosition.x); // it sways in the wind

        Do("move 0 -1 1.5", "wait 3");
        // Once the player walks off the lookout, the crane returns onto the player and the camera
        // to its normal size.
        Assert.True(Vector2.Distance(crane.position, Find<Transform>("Player").position) < 0.2f);
        Assert.InRange(cam.orthographicSize, 4.9f, 5.1f);
    }

    [Fact]
    public void ChimneySmokeRisesGrowsSinksInOrderAndFadesAway()
    {
        Start();
        Do("wait 1.1");
        var first = Host.Find("Chimney").transform.GetChild(0);
        var sprite = first.GetComponent<SpriteRenderer>();
        Vector3 at = first.position, size = first.localScale;
        // Two seconds on, the puff has drifted up and west and grown; show's output is the failure
        // message.
        string shown = Do("wait 2", "show Chimney/" + first.name);
        Assert.True(first.position.y > at.y && first.position.x < at.x && first.localScale.x > size.x, shown);
        Assert.Equal(6 + 3, sprite.sortingOrder); // three newer puffs were drawn beneath it
        Assert.Equal(1f, sprite.color.a);

        Do("wait 4");
        Assert.InRange(sprite.color.a, 0.5f, 0.99f);
        Do("wait 10");
        // Unity's == is true for a destroyed object, so the faded puff has been removed.
        Assert.True(first == null);
    }

    [Fact]
    public void PoniesBlinkNowAndThenAndTheirEyesFollowAndEmote()
    {
        Start();
        var eye = At<Animator>("Player/Animator Container/Body/Head/Eye");
        int blinks = 0;
        // Only true Blink sets on the player's eye count, and the handler is removed in finally so
        // it cannot outlive the test.
        System.Action<Animator, string, object> count = (a, n, v) => { if (a == eye && n == "Blink" && (bool)v) blinks++; };
        Animator.ParameterChanged += count;
        try { Do("wait 20"); } finally { Animator.ParameterChanged -= count; }
        // Over twenty seconds the eye blinks at least once and at most ten times, and it is back
        // open afterwards.
        Assert.InRange(blinks, 1, 10);
        Assert.Contains("animator Open", Do("show Player/Animator Container/Body/Head/Eye"));

        var iris = Host.Find("Clover/Animator Container/Body/Head/Eye/Iris").transform;
        Vector3 before = iris.localPosition;
        Do("move 1 0 5.2");
        Assert.NotEqual(before, iris.localPosition);
        Assert.True(eye.GetBool("Elated")); // the flower bed
    }

    [Fact]
    public void BirdsongFadesInInTheOrchardAndOutToSilenceAfter()
    {
        Start();
        var song = At<AudioSource>("Orchard/Birdsong");
        // The first move ends partway into the fade-in, so the volume sits between silence and
        // full.
        Do("move 1 0 5");
        Assert.True(song.isPlaying);
        Assert.InRange(song.volume, 0.1f, 0.9f);
        Do("wait 2");
        Assert.Equal(1f, song.volume);

        // Walking on leaves the orchard; after the fade the source is stopped, not just silent.
        Do("move 1 0 2", "wait 2.5");
        Assert.Equal(0f, song.volume);
        Assert.False(song.isPlaying);
        Assert.DoesNotContain("[exception]", Output.ToString());
    }

    [Fact]
    public void ThePhotoMenuOpensAtTheLookoutItsButtonsWaitForACaptionAgainEachVisit()
    {
        Start();
        var share = At<Button>("Photo Menu/Share");
        Assert.Contains("'Take Photo' is hidden", Do("click Photo Menu/Take Photo"));
        string open = ToLookout();
        Assert.Contains("shown: UI/Disabled on Pause/Photo Menu", open);
        Assert.Equal(0f, At<AudioSource>("Orchard/Brook").volume); // muted at once
        Assert.False(share.interactable);
        // The tip may hide during the walk or during the wait after it, so both logs are searched.
        Assert.Contains("hidden: UI/Disabled on Pause/Photo Menu/Tips/Tip Share", open + Do("wait 0.2"));
        Assert.DoesNotContain("Shutter", Do("click Photo Menu/Take Photo", "show Photo Menu"));

        // With the caption button selected, Submit moves into its text field.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(Host.Find("Photo Menu/Caption"));
        Do("press <Keyboard>/enter");
        Assert.Equal("Caption Field", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);

        Do("set Caption Field Sunset");
        // A caption makes Share usable and lets Take Photo play the shutter.
        Assert.True(share.interactable);
        Assert.Contains("audio Shutter volume 0.90 playing", Do("click Photo Menu/Take Photo", "show Photo Menu"));

        Assert.Contains("hidden: UI/Disabled on Pause/Photo Menu", Do("move 0 -1 1.5"));
        Do("move 0 1 1.5");
        Assert.True(share.gameObject.activeInHierarchy);
        // Coming back resets the menu: Share is shown but waits for a new caption, with its text
        // dimmed to half alpha.
        Assert.False(share.interactable);
        Assert.Equal(0.5f, share.GetComponentInChildren<TMPro.TMP_Text>().color.a);
    }

    [Fact]
    public void AMutedTransitionMutesAtOnceAndANamedOneFadesOverItsDuration()
    {
        Start();
        var voice = At<AudioTransition>("Clover/Voice");
        var source = voice.GetComponent<AudioSource>();
        // A zero duration sets volume and spatial blend to 0 at once, and the wait shows that
        // nothing raises them again.
        voice.Transition("Muted", 0f);
        Assert.Equal(0f, source.volume);
        Assert.Equal(0f, source.spatialBlend);
        Do("wait 0.1");
        Assert.Equal(0f, source.volume);

        var brook = At<AudioTransition>("Brook");
        var water = brook.GetComponent<AudioSource>();
        brook.Transition("Muted", 1f);
        Do("wait 0.5");
        // Halfway through a one-second fade the brook is between 0.2 and 0.4; just past its end it
        // is silent.
        Assert.InRange(water.volume, 0.2f, 0.4f);
        Do("wait 0.6");
        Assert.Equal(0f, water.volume);
    }

    [Fact]
    public void FadesToSilencePauseTheSoundTheyFadedAndSoundsPlayByBundleAndName()
    {
        Start();
        var fire = At<SoundTransitions>("Campfire");
        var source = fire.GetComponent<AudioSource>();
        // RandomPitchPlay picks a pitch within the given bounds; SoftPlay then fades the volume to
        // its target over the duration, and fading to 0 also stops the source.
        fire.RandomPitchPlay("Crackle", 0.9f, 1.1f);
        Assert.InRange(source.pitch, 0.9f, 1.1f);
        fire.SoftPlay("Crackle", 0.8f, 0.5f);
        Do("wait 0.6");
        Assert.Equal(0.8f, source.volume, 3);
        fire.SoftPlay("Crackle", 0, 0.5f);
        Do("wait 0.6");
        Assert.Equal(0f, source.volume);
        Assert.False(source.isPlaying);

        var fish = At<NEWSoundAlbum>("Fish");
        var splash = fish.GetComponent<AudioSource>();
        // A bundle/name path plays that clip, a bundle alone picks one of its clips, and an
        // unknown name only warns.
        fish.PlaySound("Water/Plop");
        Assert.Equal("Plop", splash.clip.name);
        Assert.Equal(0.5f, splash.volume);
        fish.PlaySound("Water");
        Assert.Contains(splash.clip.name, new[] { "Splash", "Plop" });
        Assert.Contains("[warning] Sound Gulp not found in Water on Fish", Capture(() => fish.PlaySound("Water/Gulp")));
        Assert.DoesNotContain("[exception]", Output.ToString());

        // An album with two sources: each sound plays on the source that got its clip, a looping one for good.
        static Sound Snd(string name, bool loop = false) => new Sound { name = name, clip = AudioClip.Create(name, 44100, 1, 44100, false), loop = loop };
        // The box stays inactive until its sources and album are set, so the album wakes up with
        // both sources and all sounds in place.
        var box = new GameObject("Music Box");
        box.SetActive(false);
        AudioSource first = box.AddComponent<AudioSource>(), second = box.AddComponent<AudioSource>();
        var album = box.AddComponent<SoundAlbum>();
        album.sounds = new[] { Snd("Tick"), Snd("Tock") };
        album.soundLibrary = new[] { new SoundBundle { name = "Tune", sounds = new[] { Snd("Hum", true) } } };
        box.SetActive(true);
        album.Play("Tick");
        album.Play("Tock");
        Assert.True(second.isPlaying && second.clip.name == "Tock");
        album.Pause("Tock");
        Assert.False(second.isPlaying);
        album.PlayRandom("Tune");
        // Each clip is 44100 samples at 44100 Hz, one second long, so after 1.5 s only a looping
        // clip is still playing.
        Do("wait 1.5");
        Assert.True(first.isPlaying && first.clip.name == "Hum");
    }

    [Fact]
    public void ButtonGroupsTakeTheLastRequestMadeWhileHiddenAndCanRunReversed()
    {
        Start();
        var group = At<CompleteButtonDisable>("Photo Menu");
        var take = At<Button>("Photo Menu/Take Photo");
        group.ToggleInteractivity(true);  // hidden, never awoken: kept for its first showing
        group.ToggleInteractivity(false);
        group.ToggleInteractivity(true);
        // Of three requests made while hidden, the last one, true, is applied when the group is
        // shown.
        group.gameObject.SetActive(true);
        Assert.True(take.interactable);

        group.gameObject.SetActive(false);
        group.ToggleInteractivity(false);
        group.gameObject.SetActive(true);
        Assert.False(take.interactable);

        group.reverse = true;
        group.ToggleInteractivity(false);
        // With reverse set, a false request makes the buttons interactable.
        Assert.True(take.interactable);
    }

    [Fact]
    public void SelectSafetySelectsResumeWhenNavigatingWithNothingSelected()
    {
        Start();
        Do("press Pause");
        EventSystem.current.SetSelectedGameObject(null);
        // A navigation key press with nothing selected makes the safety pick Resume; ?. lets a
        // null selection fail the assert instead of throwing.
        Do("press <Keyboard>/s");
        Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject?.name);
    }

    /// <summary>
    /// Notes the log's length before act and returns only what was appended after it, so earlier
    /// output cannot match.
    /// </summary>
    string Capture(System.Action act) { var sb = Output.GetStringBuilder(); int from = sb.Length; act(); return sb.ToString(from, sb.Length - from); }
}
