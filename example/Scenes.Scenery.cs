// The main scene's scenery, east of the start: the orchard with its trees, critters, chimney smoke,
// campfire, pond and flowers, the lookout with its photo menu, the camera's sway in the wind, the ponies'
// eyes (blinks, emotes, gaze), the ambient sounds, and the welcome splash of the customiser.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MainScenery(GameObject player, Transform ui)
    {
        var input = player.GetComponent<PlayerInput>();
        Sprite Art(string name) => Resources.Load<Sprite>("Sprites/Scenery/" + name);
        SpriteRenderer Sprite(GameObject go, string art, int order = 0) => Add<SpriteRenderer>(go, r => { r.sprite = Art(art); r.sortingOrder = order; });
        AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        Sound Snd(string name, float volume = 1, bool loop = false) => new Sound { name = name, clip = Clip(name), volume = volume, pitch = 1, loop = loop, maxDistance = 20 };
        AnimationEvent Ev(string function, string s = "", int i = 0) => new AnimationEvent { functionName = function, stringParameter = s, intParameter = i };
        void Events(GameObject go, float every, params AnimationEvent[] events) => Add<ClipEvents>(go, c => { c.every = every; c.events.AddRange(events); });
        AnyEventTrigger Zone(string name, Transform parent, float x, float y, float r, UnityAction enter, UnityAction exit = null)
        {
            var go = Obj(name, parent, x, y);
            Add<CircleCollider2D>(go, c => { c.isTrigger = true; c.radius = r; });
            return Add<AnyEventTrigger>(go, a => { a.targetTag = "Character"; a.onTriggerEnter.AddListener(enter); if (exit != null) a.onTriggerExit.AddListener(exit); });
        }

        // ----- camera: it sways in the wind; the lookout points it at the view and zooms out -----
        var wind = GameObject.Find("Environment").GetComponent<Wind>();
        wind.windSpeed = 3;
        var crane = GameObject.Find("Camera Crane");
        var tracker = crane.GetComponent<CamTracker>();
        Add<CamSway>(crane, s => { s.playerCam = crane.GetComponentInChildren<Camera>(); s.windReduction = 10; });

        // ----- prefabs the scenery spawns -----
        var prefabs = Obj("Scenery Prefabs");
        prefabs.SetActive(false);
        var leaf = Obj("Leaf", prefabs.transform);
        Sprite(leaf, "Leaf Green", 4);
        Add<Animator>(leaf);
        Add<FallingLeaf>(leaf, f => { f.fallSpeed = 0.15f; f.decayAfterXCycles = 3; });
        Add<SpriteVariety>(leaf, v => v.altSprites = new List<Sprite> { Art("Leaf Red"), Art("Leaf Gold") });
        Events(leaf, 2, Ev("DecayTick"));
        var apple = Obj("Apple", prefabs.transform);
        Sprite(apple, "Apple", 5);
        Add<FallingObject>(apple, f => { f.fallSpeed = 1; f.fallDistance = 1.2f; });
        var splash = Obj("Splash", prefabs.transform);
        Sprite(splash, "Splash", 3);
        var puffs = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            var puff = Obj("Smoke Puff " + (i + 1), prefabs.transform);
            puff.tag = "Smoke";
            puff.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            Sprite(puff, "Smoke " + (i + 1), 6);
            Add<SmokeRise>(puff);
            puffs[i] = puff.transform;
        }

        // ----- the orchard -----
        var orchard = Obj("Orchard", null, 22, 2).transform;
        for (int i = 0; i < 2; i++)
            Add<CloudDrift>(Obj("Cloud " + (i + 1), orchard, -4 + 5 * i, 7 + i), c => { c.driftSpeed = 30 + 20 * i; c.transform.rotation = Quaternion.Euler(0, 0, 90); Sprite(c.gameObject, "Cloud", -10); });
        Add<SpriteFade>(Obj("Morning Mist", orchard, 0, -1), f => { Sprite(f.gameObject, "Mist", 8); f.fadeDirection = SpriteFade.fadeDirections.fadeOut; f.fadeSpeed = 0.04f; });

        // A maple that drops its leaves all autumn, a squirrel running round its trunk.
        var maple = Obj("Maple", orchard, -4, 0);
        Sprite(maple, "Maple", 2);
        Add<TreeDrop>(maple, d => { d.AutumnMode = true; d.objectsToDrop = new List<Transform> { leaf.transform }; d.dropQuantities = new List<int> { 1 }; d.dropRadius = 1.5f; d.dropDeadZone = 0.2f; d.dropOffset = new Vector2(0, 1); d.maxDropStagger = 3; });
        var squirrel = Obj("Squirrel", maple.transform, 0.3f, 0.5f);
        Sprite(Obj("Squirrel Sprite", squirrel.transform), "Squirrel", 3);
        Add<Animator>(squirrel);
        Add<SpriteReorder>(squirrel, r => r.useChild = true);
        Events(squirrel, 1.5f, Ev("Reorder", i: 1), Ev("Reorder", i: 3));

        // A fruit tree that sways in the wind; walking under it shakes it and apples fall.
        var fruitTree = Obj("Fruit Tree", orchard, -2, 2);
        Sprite(fruitTree, "Fruit Tree", 2);
        var shake = Add<TreeShake>(fruitTree);
        var drop = Add<TreeDrop>(fruitTree, d => { d.objectsToDrop = new List<Transform> { apple.transform }; d.dropQuantities = new List<int> { 2 }; d.dropRadius = 0.8f; d.dropOffset = new Vector2(0, 1); d.maxDropStagger = 0.3f; });
        Zone("Under the Fruit Tree", orchard, -2, 2, 1, () => { shake.ShakeBurst(); drop.DropObjects(); });
        Add<FallingObject>(Obj("Acorn", orchard, -3, 4), f => { Sprite(f.gameObject, "Acorn", 5); f.fallSpeed = 0.8f; f.fallDistance = 2; });

        // The cottage's chimney puffs smoke; a bird leaves the roof.
        var chimney = Obj("Chimney", Obj("Cottage", orchard, -4, 4).transform, 0.5f, 1.5f);
        Add<SmokeSpawn>(chimney, s => s.smokePuffs = puffs);
        Add<BirdFlyAway>(Obj("Bird", orchard, 1, 3), b => { Sprite(b.gameObject, "Bird", 7); b.speed = 0.6f; });

        // The campfire: it flickers, lights up and crackles when a pony comes near, and falls quiet after.
        var fire = Obj("Campfire", orchard, 2, -2);
        var light = Add<Light2D>(fire, l => l.pointLightOuterRadius = 4);
        Add<LightFlicker>(fire, f => { f.lights = new List<Light2D> { light }; f.maxFluctuation = 0.5f; f.frameDelay = 20; });
        Add<Animator>(fire);
        var lit = Add<AnimatorParamSave>(fire, p => p.boolName = "Lit");
        Add<AudioSource>(fire, s => { s.volume = 0; s.loop = true; });
        var crackle = Add<SoundTransitions>(fire, t => t.sounds = new[] { Snd("Crackle", 0.8f, true) });
        Zone("By the Fire", orchard, 2, -2, 1.5f, () => { lit.SetParam(true); crackle.RandomPitchPlay("Crackle", 0.9f, 1.1f); crackle.SoftPlay("Crackle", 0.8f, 1); },
                                                   () => crackle.SoftPlay("Crackle", 0, 2));

        // A butterfly about the flowers, its long shadow cast by the fire; the flowers sway out of step.
        var butterfly = Obj("Butterfly", orchard, -1, -1);
        Sprite(butterfly, "Butterfly", 7);
        Add<InsectFlutter>(butterfly, f => { f.maxRange = 1; f.speed = 1; f.travelDuration = 2; });
        var shadow = Obj("Shadow", butterfly.transform, 0, -0.3f);
        Add<LongShadow>(shadow, s => { s.thisSprite = Add<SpriteRenderer>(shadow, r => r.color = new Color(0, 0, 0, 0.6f)); s.lightOrigin = fire.transform; s.maxDistanceFromLight = 6; });
        for (int i = 0; i < 3; i++)
        {
            var flower = Obj("Flower " + (i + 1), orchard, -2.5f + 0.5f * i, -2);
            Sprite(flower, "Flower White", 3);
            Add<SpriteVariety>(flower, v => v.altSprites = new List<Sprite> { Art("Flower Red"), Art("Flower Blue") });
            Add<Animator>(flower);
            Add<AnimationOffset>(flower, a => a.animationName = "Sway");
        }

        // The pond: a fish splashes now and then; a frog hops in.
        var pond = Obj("Pond", orchard, 6, -3);
        pond.tag = "Water";
        Add<CircleCollider2D>(pond, c => { c.isTrigger = true; c.radius = 1; });
        var fish = Obj("Fish", pond.transform);
        Add<Animator>(fish);
        Add<AudioSource>(fish);
        Add<AudioHandler>(fish);
        var fishAlbum = Add<NEWSoundAlbum>(fish, a => a.soundLibrary = new[] { new SoundBundle { name = "Water", sounds = new[] { Snd("Splash", 0.7f), Snd("Plop", 0.5f) } } });
        Add<ObjectAudio>(fish, o => o.album = fishAlbum);
        Add<SplashSpawn>(fish, s => s.splashPrefab = splash.transform);
        Events(fish, 1.5f, Ev("SpawnIt"), Ev("PlaySound", "Water/Splash"));
        var frog = Obj("Frog", orchard, 4, -3);
        Sprite(frog, "Frog", 4);
        Add<Rigidbody2D>(frog, r => r.bodyType = RigidbodyType2D.Kinematic);
        Add<CircleCollider2D>(frog, c => { c.isTrigger = true; c.radius = 0.2f; });
        Add<Animator>(frog).enabled = false;
        Add<HopAway>(frog, h => { h.splashPrefab = splash.transform; h.speed = 0.5f; h.delay = 2; h.moveTowards = new Vector2(28, -1); });
        Events(frog, 0.5f, Ev("PondDip"));
        var brook = Obj("Brook", orchard, 7, 0);
        Add<AudioSource>(brook, s => { s.clip = Clip("Brook", 4); s.loop = true; s.volume = 0.6f; s.Play(); });
        var brookMix = Add<AudioTransition>(brook, t =>
        {
            t.defaultDuration = 1;
            t.adjustments = new[] { new Sound { name = "Muted", volume = 0, pitch = 1, simplified = true }, new Sound { name = "Flowing", volume = 0.6f, pitch = 1, simplified = true } };
        });

        // Birdsong in the orchard: it fades in as a pony enters and out to silence as it leaves.
        var song = Obj("Birdsong", orchard);
        Add<AudioSource>(song, s => { s.volume = 0; s.loop = true; });
        var album = Add<SoundAlbum>(song, a => a.sounds = new[] { Snd("Birdsong", 1, true) });
        var grove = Obj("Orchard Grounds", orchard);
        Add<BoxCollider2D>(grove, b => { b.isTrigger = true; b.size = new Vector2(10, 8); });
        Add<AnyEventTrigger>(grove, a =>
        {
            a.targetTag = "Character";
            a.onTriggerEnter.AddListener(() => { album.Play("Birdsong"); album.SoftPlay("Birdsong", 1, 2); });
            a.onTriggerExit.AddListener(() => album.SoftPlay("Birdsong", 0, 2));
        });

        // ----- the lookout: the camera turns to the view and zooms out, the brook falls silent, the photo menu opens -----
        var view = Obj("View", orchard, 6, 6).transform;
        var photo = UIObj("Photo Menu", ui.Find("Disabled on Pause"));
        var caption = Button("Caption", photo.transform, "Caption");
        var field = Field("Caption Field", caption.transform);
        Add<Image>(field.gameObject);
        var nav = Add<TextFieldNav>(caption.gameObject);
        Add<AudioSource>(photo);
        Add<AudioHandler>(photo);
        var shutter = Add<NEWSoundAlbum>(photo, a => a.soundLibrary = new[] { new SoundBundle { name = "Camera", sounds = new[] { Snd("Shutter", 0.9f) } } });
        var take = Button("Take Photo", photo.transform, "Take Photo", () => shutter.PlaySound("Camera/Shutter"));
        var share = Button("Share", photo.transform, "Share");
        var photoButtons = Add<CompleteButtonDisable>(photo, d =>
        {
            d.UIElements = new List<GameObject> { take.gameObject, share.gameObject };
            d.text = new List<TMP_Text> { take.GetComponentInChildren<TMP_Text>(), share.GetComponentInChildren<TMP_Text>() };
        });
        field.onEndEdit.AddListener(text => { nav.ReSelectContainer(); photoButtons.ToggleInteractivity(text != ""); });
        var tips = UIObj("Tips", photo.transform);
        Label("Tip Caption", tips.transform, "Give your photo a caption.");
        Label("Tip Share", tips.transform, "Share it with a friend.");
        var hint = Label("Tip Leave", tips.transform, "Walk away to close.");
        Add<UIAutoCollapse>(tips, c => { c.menuSplashScreen = hint.transform; c.neverCollapse = new List<Transform> { tips.transform, hint.transform }; });
        photo.SetActive(false);
        var openPhoto = Add<ToggleGameObjects>(photo.transform.parent.gameObject, t => { t.objectsToEnable = new List<Transform> { photo.transform }; t.objectsToDisable = new List<Transform>(); });
        Zone("Lookout", orchard, 4, 3, 1, () => { tracker.TargetNewPOI(view); tracker.Zoom(7); brookMix.Transition("Muted", 0f); openPhoto.Toggle(false); },
            () => { tracker.TargetNewPOI(null); tracker.Zoom(5); brookMix.SimpleTransition("Flowing"); openPhoto.Toggle(true); field.text = ""; photoButtons.ToggleInteractivity(false); });

        // The pause screen: a navigation press with nothing selected (after a stray click) selects Resume again.
        var pause = ui.Find("Pause Menu/Pause Screen");
        Add<SelectSafety>(pause.gameObject, s => { s.thisActionsWillTrigger = InputActionReference.Create(input.actions["UI/Navigate"]); s.thisButtonWillBeSelected = pause.Find("Main Panel/Resume").GetComponent<Button>(); });

        // ----- the ponies' eyes: they blink, emote and follow what they look at -----
        void Offsets(EyeTrack eyeTrack)
        {
            // The art faces left (turned 180 about y it faces right), so forward is local -x.
            eyeTrack.forward = new Vector2(-0.05f, 0); eyeTrack.back = new Vector2(0.05f, 0); eyeTrack.up = new Vector2(0, 0.05f); eyeTrack.down = new Vector2(0, -0.05f);
            eyeTrack.upForward = new Vector2(-0.04f, 0.04f); eyeTrack.upBack = new Vector2(0.04f, 0.04f); eyeTrack.downForward = new Vector2(-0.04f, -0.04f); eyeTrack.downBack = new Vector2(0.04f, -0.04f);
        }
        foreach (var pony in new[] { player, GameObject.Find("Clover") })
        {
            var eyeTrack = pony.GetComponent<EyeTrack>();
            Offsets(eyeTrack);
            var eye = eyeTrack.iris.parent.gameObject;
            Add<Animator>(eye);
            Add<Blinking>(eye);
            Add<EyeEmote>(eye);
            Add<AnimatorParamSave>(eye, p => p.boolName = "Elated");
            Add<EyelidClips>(eye);
        }
        // The mirror's reflection blinks when the player does, and its iris makes each move the player's makes.
        var reflection = GameObject.Find("Player Reflection");
        var mirrorEyes = Add<EyeTrack>(reflection, e => e.iris = reflection.transform.Find("Animator Container/Body/Head/Eye/Iris"));
        Offsets(mirrorEyes);
        var mirrorEye = mirrorEyes.iris.parent.gameObject;
        Add<Animator>(mirrorEye);
        player.GetComponentInChildren<Blinking>().referenceBlinkCopy = Add<Blinking>(mirrorEye);
        Add<EyelidClips>(mirrorEye);
        player.GetComponent<EyeTrack>().reflectionCopy = mirrorEyes;
        GameObject.Find("Clover").GetComponent<EyeTrack>().trackedObject = player.transform;
        var playerEyes = player.GetComponentInChildren<EyeEmote>();
        Zone("Flower Bed", orchard, -2, -2, 1, () => playerEyes.ChangeEyeEmote("Elated"), () => playerEyes.ChangeEyeEmote("Reset"));

        // The sunlight glints over the screen.
        var glare = Add<Image>(UIObj("Sun Glare", ui.Find("Disabled on Pause")), i => i.color = new Color(1, 0.95f, 0.8f, 0.2f));
        Add<FluctuateSpriteAlpha>(glare.gameObject, f => { f.imagesToFluctuate = new List<Image> { glare }; f.fluxEnabled = true; f.minimumAlpha = 0.2f; f.maximumAlpha = 0.5f; f.speed = 0.1f; f.pauseLength = 1; });

        // ----- the customiser's welcome splash: the first confirm press clears it, with a chime -----
        var customizer = ui.Find("Customization");
        var panel = customizer?.Find("Customize Panel");
        if (panel == null) return;
        var welcome = UIObj("Welcome", panel);
        Label("Welcome Text", welcome.transform, "Make yourself at home! Press Submit to begin.");
        var chime = UIObj("Menu Sounds", customizer);
        Add<AudioSource>(chime);
        Add<AudioHandler>(chime);
        var chimes = Add<NEWSoundAlbum>(chime, a => a.soundLibrary = new[] { new SoundBundle { name = "Menu", sounds = new[] { Snd("Confirm", 0.8f) } } });
        Add<MenuToggleListener>(welcome, m =>
        {
            m.customizeChar = customizer.GetComponent<CustomizeChar>(); m.confirmAction = InputActionReference.Create(input.actions["UI/Submit"]);
            m.soundAlbum = chimes; m.confirmationSound = "Menu/Confirm";
            m.toggleObjects = Add<ToggleGameObjects>(welcome, t => { t.objectsToEnable = new List<Transform>(); t.objectsToDisable = new List<Transform> { welcome.transform }; });
        });
    }

    /// <summary>Stand-in for a looping animation clip's events (the stand-in Animator plays no clips): while the
    /// object's animator is on, fires the events in turn, one every `every` seconds.</summary>
    public class ClipEvents : MonoBehaviour
    {
        public float every = 1;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        float timer;
        int next;

        void Update()
        {
            var animator = GetComponent<Animator>();
            if (!animator.isActiveAndEnabled || (timer += Time.deltaTime) < every) return;
            timer = 0;
            animator.FireEvent(events[next++ % events.Count]);
        }
    }

    /// <summary>Stand-in for the eye controller's blink clip: the Blink trigger closes the lids for a moment.</summary>
    public class EyelidClips : MonoBehaviour
    {
        Animator animator;
        void Awake() => animator = GetComponent<Animator>();
        void LateUpdate()
        {
            if (animator.GetBool("Blink")) animator.Play("Blink", 0, 0);
            else if (animator.currentState == "Blink" && animator.currentStateTime > 0.15f) animator.Play("Open", 0, 0);
        }
    }
}
