// The Halloween scene: the scare minigame. A count-in brings the first pony; the player's Jump spooks
// (Spook through MoveController in Halloween mode); HalloweenPonySpawner runs the round, the candy, the
// sugar rush, the HUD and the best score; the ponies walk looping routes over "Nav Mesh" and fear the spook.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterHalloween()
    {
        SceneManager.Register("Halloween", HalloweenScene);
        Animator.StatePlayed -= HalloweenClips;
        Animator.StatePlayed += HalloweenClips;
    }

    static void HalloweenScene()
    {
        var (characterList, _, _, _, tracker, ui, hint) = Managers();
        var player = Pony("Player", Identity.PlayerStatuses.ActivePlayer, 0, 0);
        characterList.activePlayer = tracker.player = player.transform;
        var input = player.GetComponent<PlayerInput>();
        hint.GetComponent<HintManager>().playerInput = input;
        var settings = GeneralSettings(ui.transform);
        PauseMenu(ui.transform, player, settings);
        InputSettings(settings, player);
        settings.SetParent(ui.transform.Find("Pause Menu/Pause Screen"), false);
        ui.transform.Find("Pause Menu").GetComponent<PauseMenu>().introPreventingPause = false;

        // The player in Halloween mode: Jump spooks with a short scare collider tagged "Spook".
        var spookGo = Obj("Spook", player.transform);
        spookGo.tag = "Spook";
        var spook = Add<Spook>(spookGo, s =>
        {
            s.thisColl = Add<CircleCollider2D>(spookGo, c => { c.isTrigger = true; c.radius = 1.5f; c.enabled = false; });
            s.eyeEmote = EyeEmote(player);
            s.spookAlbum = Album(spookGo, "Spook", "Boo");
        });
        var playerMove = player.GetComponent<Movement>();
        playerMove.speed = 20;
        var mc = player.GetComponent<MoveController>();
        mc.disableBucking = true;
        mc.spookyScript = spook;

        // The route points: children 1-4 are the corners (top left, top right, bottom right, bottom left), 5 the gate.
        var nav = Obj("Nav Mesh");
        foreach (var (n, x, y) in new[] { ("Top Left", -6f, 4f), ("Top Right", 6f, 4f), ("Bottom Right", 6f, -4f), ("Bottom Left", -6f, -4f), ("Gate", -3f, -2f) })
            Obj(n, nav.transform, x, y);
        var lantern = Obj("Lantern", null, 0, 5);

        // The pony prefab (kept under a hidden root): a pony walked by StagePerformance, with its brains on a child.
        var prefabs = Obj("Halloween Prefabs");
        prefabs.SetActive(false);
        var pony = Pony("Trick-or-Treater", Identity.PlayerStatuses.NPC, 0, 0);
        pony.transform.SetParent(prefabs.transform, false);
        var ponyMove = pony.GetComponent<Movement>();
        ponyMove.speed = 10;
        Add<MoveController>(pony, m => { m.playerAnimator = ponyMove.playerAnimator; m.thisRB = pony.GetComponent<Rigidbody2D>(); m.disabled = new List<string>(); });
        var stage = Add<StagePerformance>(pony, s => { s.actor = pony.transform; s.stageDirections = new List<StageDirection>(); s.runOnAwake = true; s.markRadius = 0.2f; });
        var brain = Obj("Brain", pony.transform);
        Add<CircleCollider2D>(brain, c => { c.isTrigger = true; c.radius = 0.5f; });
        var path = Add<HalloweenPathingBrain>(brain, p => p.stageP = stage);
        var puff = Obj("Smoke Puff", prefabs.transform);
        Add<SpriteRenderer>(puff);
        Add<SpriteRenderer>(Obj("Candy", puff.transform)).gameObject.SetActive(false);
        path.fearBrain = Add<HalloweenFearBrain>(brain, f =>
        {
            f.exclaim = Add<SpriteRenderer>(Obj("Exclaim", prefabs.transform)).transform;
            f.question = Add<SpriteRenderer>(Obj("Question", prefabs.transform)).transform;
            f.smokePuff = puff.transform;
            f.movement = ponyMove; f.pathingBrain = path; f.eyeEmote = EyeEmote(pony);
        });
        var shadow = Obj("Shadow", pony.transform);
        Add<LongShadow>(shadow, l => { l.thisSprite = Add<SpriteRenderer>(shadow, r => r.color = new Color(0, 0, 0, 0.5f)); l.maxDistanceFromLight = 12; });

        // The jukebox: the intro music fades down at the first scare, the action music plays in the round; M mutes it.
        var jukeGo = Obj("Jukebox");
        var music = Add<AudioSource>(jukeGo, a => { a.loop = true; a.volume = 0.5f; });
        Add<AudioHandler>(jukeGo);
        Add<NEWSoundAlbum>(jukeGo, a => a.soundLibrary = new[] { Bundle("Intro", "Spooky Intro", 0.5f), Bundle("Action", "Spooky Action", 0.5f) });
        music.clip = AudioClip.Create("Spooky Intro", 441000, 2, 44100, false);
        music.Play();
        var jukebox = Add<MusicToogle>(jukeGo, m => m.theMusic = music);
        input.onActionTriggered += ctx => { if (ctx.action.name == "ToggleMusic") jukebox.Toggle(ctx); };

        Add<ManticoreBullshit>(Obj("Manticore", null, 8, 0), m => { m.thisAnimator = Add<Animator>(m.gameObject); m.animSpeedMultiplier = 10; });

        // The HUD (hidden until the first scare; the pause does not hide it), the poster with the best score, and the count-in.
        var screen = ui.transform.Find("Disabled on Pause");
        var hud = UIObj("HUD", ui.transform);
        // Ponies come while paused too: the dialogue UI their DialogueHandler finds stays out of what the pause hides.
        screen.Find("Dialogue UI").SetParent(ui.transform, false);
        hud.SetActive(false);
        var rush = Slider("Sugar Rush", hud.transform, 0, 1);
        Add<Image>(UIObj("Background", rush.transform));
        Add<Image>(UIObj("Fill", rush.transform));
        Add<AudioSource>(rush.gameObject, a => a.clip = AudioClip.Create("Sugar Rush", 22050, 1, 44100, false));
        var poster = UIObj("Poster", screen);
        Label("Title", poster.transform, "Spook the ponies for candy! (Jump)");
        var ponies = Obj("Ponies");
        var spawner = Add<HalloweenPonySpawner>(Obj("Pony Spawner"), s =>
        {
            s.lanternSources = new List<Transform> { lantern.transform };
            s.spawnPositions = new List<Vector2> { new Vector2(-7, 4.5f), new Vector2(7, 4.5f), new Vector2(7, -4.5f), new Vector2(-7, -4.5f) };
            s.ponyPrefab = pony.transform;
            s.ponyContainer = Add<ClearPonies>(ponies);
            s.playerMovement = playerMove;
            s.HUD = Add<Animator>(hud);
            s.timerText = Label("Timer", hud.transform);
            s.candyText = Label("Candy", hud.transform, "0");
            s.sugarRushSlider = rush;
            s.sugarRushEffect = Add<Animator>(UIObj("Sugar Rush Effect", screen));
            s.posterObject = poster.transform;
            s.recordText = Label("Best", poster.transform);
            s.jukebox = jukebox;
            s.palettes = new List<ColorPalette>
            {
                Palette(new Color(1f, 0.55f, 0.1f), new Color(0.3f, 0.1f, 0.4f), new Color(0.2f, 0.8f, 0.3f)),
                Palette(new Color(0.9f, 0.9f, 0.85f), new Color(0.1f, 0.1f, 0.1f), new Color(0.7f, 0.1f, 0.1f)),
            };
        });

        // The count-in: its clip calls CountDown each second; at the end the first pony comes.
        var countIn = UIObj("Count In", screen);
        Label("Seconds", countIn.transform);
        var count = Add<CountInTimer>(countIn, c =>
        {
            c.secondsText = countIn.transform.GetChild(0).GetComponent<TMPro.TMP_Text>();
            c.secondsTill = 3;
            c.runWhenFinished = new UnityEngine.Events.UnityEvent();
            c.runWhenFinished.AddListener(spawner.SpawnPony);
            c.runWhenFinished.AddListener(() => c.CancelInvoke("CountDown"));
        });
        Add<AudioSource>(countIn, a => a.clip = AudioClip.Create("Tick", 2205, 1, 44100, false));
        count.InvokeRepeating("CountDown", 1f, 1f);
    }

    /// <summary>What the Halloween clips do beyond their state: "HUD Hide" ends with the HUD switched off.</summary>
    static void HalloweenClips(Animator a, string state)
    {
        if (state == "HUD Hide" && a.name == "HUD" && UnityEngine.Object.FindObjectOfType<HalloweenPonySpawner>() is HalloweenPonySpawner s)
            s.StartCoroutine(ClipEnd(1f, () => a.gameObject.SetActive(false)));
    }

    static IEnumerator ClipEnd(float seconds, Action then)
    {
        yield return new WaitForSeconds(seconds);
        then();
    }

    /// <summary>The emotes of a pony's eyes: an animator and EyeEmote on its "Eye".</summary>
    static EyeEmote EyeEmote(GameObject pony)
    {
        var eye = pony.transform.Find("Animator Container/Body/Head/Eye").gameObject;
        Add<Animator>(eye);
        return Add<EyeEmote>(eye);
    }

    static NEWSoundAlbum Album(GameObject go, string bundle, string clip)
    {
        Add<AudioSource>(go);
        Add<AudioHandler>(go);
        return Add<NEWSoundAlbum>(go, a => a.soundLibrary = new[] { Bundle(bundle, clip, 1) });
    }

    static SoundBundle Bundle(string name, string clip, float volume) => new SoundBundle
    {
        name = name,
        sounds = new[] { new Sound { name = clip, clip = AudioClip.Create(clip, 44100, 1, 44100, false), volume = volume, pitch = 1, loop = name != "Spook" } }
    };

    static ColorPalette Palette(params Color[] colors) => new ColorPalette { colors = colors.ToList() };
}
