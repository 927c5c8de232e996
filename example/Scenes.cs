// The game's scenes, built in code as the editor would have laid them out: each scene is a method that
// creates the objects the scripts find (by their names, tags and paths) with the game's own components.
// Each feature's part of the main scene lives in its own Scenes.*.cs file.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The scene Host.Start loads when given no name.
    /// </summary>
    public static string First = "Main";
    /// <summary>
    /// The realm name given to the main scene's Realm.
    /// </summary>
    public const string Realm = "Default Realm";

    /// <summary>The build list, in build-index order.</summary>
    public static void Register()
    {
        // Registration order is build index order: the loader scenes, then Main, then Halloween's.
        // A partial method with no body anywhere makes its call do nothing.
        RegisterLoader();
        SceneManager.Register("Main", MainScene);
        RegisterHalloween();
    }
    static partial void RegisterLoader();
    static partial void RegisterHalloween();

    // ----- the main scene -----
    static void MainScene()
    {
        // The realm is the scene's first object, before the managers.
        var realm = Add<Realm>(Obj("Realm"), r => { r.realmName = Realm; r.version = 0.3f; });
        // Managers builds the shared objects first; the rest of the scene finds them by name.
        var (characterList, relManager, questList, objectList, tracker, ui, hint) = Managers();

        // The player stands at the origin, Clover 6 units to the right.
        var player = Pony("Player", Identity.PlayerStatuses.ActivePlayer, 0, 0);
        var npc = Pony("Clover", Identity.PlayerStatuses.NPC, 6, 0);
        // CharacterList and the camera tracker both point at the player.
        characterList.activePlayer = player.transform;
        tracker.player = player.transform;
        hint.GetComponent<HintManager>().playerInput = player.GetComponent<PlayerInput>();

        // The settings panel is made first, under UI, because PauseMenu takes it as its second
        // panel and InputSettings adds its Controls page to it.
        var settings = GeneralSettings(ui.transform);
        PauseMenu(ui.transform, player, settings);
        InputSettings(settings, player);

        // The initializer is handed both ponies as characters already in the scene.
        Add<SceneInitializer>(Obj("Scene Initializer"), s =>
        {
            s.characterList = characterList; s.relationshipList = relManager.relationshipList; s.questList = questList; s.objectList = objectList;
            s.charactersAlreadyInScene = new List<Transform> { player.transform, npc.transform };
            s.startSceneFrozen = creditsRolling;
        });

        // The feature parts run in this order; by now every manager they look up by name exists.
        MainSaves(player, npc, ui.transform);
        MainDialogue(player, npc);
        MainQuests(player, npc);
        MainMovement(player, npc);
        MainCustomize(player, ui.transform);
        MainPause(player, ui.transform);
        MainControls(player, ui.transform);
        MainScenery(player, ui.transform);
        // The settings panel is hidden with the pause screen; the parts above find it at UI/Settings.
        settings.SetParent(ui.transform.Find("Pause Menu/Pause Screen"), false);
    }

    // Each feature's part of the main scene (Scenes.<Feature>.cs).
    static partial void MainSaves(GameObject player, GameObject npc, Transform ui);
    /// <summary>
    /// Each feature's part of the main scene, declared partial so that it runs only where a body is
    /// given.
    /// </summary>
    static partial void MainDialogue(GameObject player, GameObject npc);
    static partial void MainQuests(GameObject player, GameObject npc);
    static partial void MainMovement(GameObject player, GameObject npc);
    static partial void MainCustomize(GameObject player, Transform ui);
    static partial void MainPause(GameObject player, Transform ui);
    static partial void MainControls(GameObject player, Transform ui);
    static partial void MainScenery(GameObject player, Transform ui);

    /// <summary>The managers, camera and UI that the characters' scripts find by name (the main and Halloween scenes).</summary>
    static (CharacterList, RelationshipManager, QuestList, ObjectList, CamTracker, GameObject, GameObject) Managers()
    {
        // Each manager sits on an object named as the scripts look it up.
        var characterList = Add<CharacterList>(Obj("Character List"));
        var relManager = Add<RelationshipManager>(Obj("Relationship Manager"));
        // RelationshipList lives on the manager's own object and points back to it.
        relManager.relationshipList = Add<RelationshipList>(relManager.gameObject, l => l.relationshipManager = relManager);
        var questList = Add<QuestList>(Obj("Quest List"), q => q.characterList = characterList);
        var objectList = Add<ObjectList>(Obj("Object List"), o => o.objectStateData = new List<ObjectStateData>());
        Add<ConversationManager>(Obj("Conversation Manager"));
        // Voice 0 starts with no pronunciations.
        Add<VoicePackList>(Obj("Audio Manager"), v => v.voicePacks = new List<VoicePack> { new VoicePack { voiceID = 0, pronounciations = new List<charPronounciation>() } });
        Add<Wind>(Obj("Environment"));
        Add<EventSystem>(Obj("EventSystem"));

        // The camera is a child at the crane's origin, tagged MainCamera and orthographic with
        // size 5; CamTracker sits on the crane itself.
        var crane = Obj("Camera Crane");
        var cam = Obj("Main Camera", crane.transform, 0, 0);
        cam.tag = "MainCamera";
        Add<Camera>(cam, c => { c.orthographic = true; c.orthographicSize = 5; });
        var tracker = Add<CamTracker>(crane, t => { t.isTracking = true; t.trackingSpeed = 5; t.zoomSpeed = 1; t.zoomDuration = 1; });
        // The Darkness child of the crane gets CamDarkness and an Animator.
        Add<CamDarkness>(Obj("Darkness", crane.transform)).gameObject.AddComponent<Animator>();

        var ui = UIObj("UI", null);
        // Everything under "Disabled on Pause" is the group PauseMenu receives as nonEssentialUI.
        var disabledOnPause = UIObj("Disabled on Pause", ui.transform);
        var showAndTell = UIObj("Show and Tell", disabledOnPause.transform);
        Add<Image>(UIObj("Show and Tell Item", showAndTell.transform), i => i.enabled = false);
        UIObj("Dialogue UI", disabledOnPause.transform);
        Add<RadialMenu>(UIObj("Radial Response", disabledOnPause.transform), r => r.responseBorders = new List<Animator>());
        var hint = UIObj("Hint Display", disabledOnPause.transform);
        Add<HintManager>(hint, h =>
        {
            // Box and text stay hidden until a hint shows (HintManager turns them on, then fades them).
            h.hintBG = Add<Image>(UIObj("Background", hint.transform), i => i.color = new Color(0, 0, 0, 0.8f));
            h.hintText = Label("Hint Text", hint.transform); h.fadeSpeed = 4;
            h.hintBG.gameObject.SetActive(false); h.hintText.gameObject.SetActive(false);
        });
        return (characterList, relManager, questList, objectList, tracker, ui, hint);
    }

    /// <summary>The dialogue settings the General Manager reads and writes.</summary>
    static Transform GeneralSettings(Transform ui)
    {
        // Settings starts hidden; MainScene later moves it under the pause screen.
        var settings = UIObj("Settings", ui);
        settings.SetActive(false);
        // The dialogue controls sit at Settings/General/Dialogue.
        var general = UIObj("Dialogue", UIObj("General", settings.transform).transform);
        var gm = Add<GeneralManager>(Obj("General Manager"), g =>
        {
            g.dialogueSpeed = 8;
            // Text speed is a whole number from 1 to 9, set to 8 to match dialogueSpeed.
            g.textSpeedSlider = Slider("Text Speed", general.transform, 1, 9, true);
            g.textSpeedSlider.value = 8;
            g.textSpeedField = Field("Text Speed Field", general.transform);
            g.displayInstantToggle = Toggle("Instant Text", general.transform);
            g.skipPlayerToggle = Toggle("Skip Player Responses", general.transform);
            g.outlineMaterials = new List<Material> { new Material(Shader.Find("Outline")) };
            // Three highlight colours; the player's is the same as the first.
            g.allHighlights = new List<Color> { new Color(0.98f, 0.36f, 0.73f), new Color(0.3f, 0.7f, 1f), new Color(1f, 0.85f, 0.3f) };
            g.playerHighlight = new Color(0.98f, 0.36f, 0.73f);
        });
        // The highlight sub-panel: the dropdown of outline colours, in every scene with the settings.
        var highlights = UIObj("Highlights", general.transform.parent);
        // Highlights is a sibling of Dialogue under General and starts hidden.
        highlights.SetActive(false);
        // Dropdown returns the dropdown and, through hItem, its item, which gets an Image, a
        // Checkmark and a Player Marker in that order.
        var hd = Dropdown("Highlight", highlights.transform, out var hItem);
        Add<Image>(hItem.gameObject);
        Add<Image>(UIObj("Checkmark", hItem.transform));
        Add<Image>(UIObj("Player Marker", hItem.transform), i => i.enabled = false); // the 3rd Image: on for option 0
        Add<Image>(hd.gameObject);
        var lh = Add<ListHighlights>(hd.gameObject, l => l.GM = gm);
        // The receiver sits on the dropdown's template and points back to the ListHighlights.
        Add<ListHighlightsReceiver>(hd.template.gameObject, r => r.parentScript = lh);
        // Any change of selection calls UpdateCurrentHighlight; the new index is not passed.
        hd.onValueChanged.AddListener(_ => lh.UpdateCurrentHighlight());
        gm.highlightDropdown = lh;
        return settings.transform;
    }

    /// <summary>The pause menu: its panels, the blur volume and the mixer snapshots it switches.</summary>
    static void PauseMenu(Transform ui, GameObject player, Transform settings)
    {
        // The mixer is made in code and named; its Default and Low Pass snapshots are added while
        // PauseMenu is set up.
        var mixer = new AudioMixer { name = "Master Mixer" };
        var pauseGo = UIObj("Pause Menu", ui);
        var screen = UIObj("Pause Screen", pauseGo.transform);
        screen.SetActive(false);
        // The blur volume's profile has one DepthOfField component, switched off.
        var volume = Add<Volume>(Obj("Blur Volume"), v => { v.profile = new VolumeProfile(); v.profile.Add<DepthOfField>().active = false; });
        Add<PauseMenu>(pauseGo, p =>
        {
            p.playerInput = player.GetComponent<PlayerInput>();
            p.pauseMenu = screen;
            // nonEssentialUI is found by path under UI, so Managers must have made it.
            p.nonEssentialUI = ui.Find("Disabled on Pause");
            // Index 0 is the Main Panel and index 1 the settings; Resume sits on the first, Back
            // on the settings.
            p.menuPanels = new[] { UIObj("Main Panel", screen.transform).transform, settings };
            p.mainMenuButtons = new[] { Button("Resume", p.menuPanels[0], "Resume").gameObject };
            p.settingsButtons = new[] { Button("Back", settings, "Back").gameObject };
            p.bgDark = Add<Animator>(UIObj("Background Dark", pauseGo.transform));
            p.post = volume;
            p.audioMixer = mixer;
            p.defaultMix = mixer.AddSnapshot("Default");
            p.lowPassMix = mixer.AddSnapshot("Low Pass");
            p.introPreventingPause = true;
        });
    }

    /// <summary>The controls settings the Input Manager reads.</summary>
    static void InputSettings(Transform settings, GameObject player)
    {
        // The Controls page sits under settings, with a Current Device group holding an icon and a
        // name label.
        var controls = UIObj("Controls", settings);
        var device = UIObj("Current Device", controls.transform);
        Add<Image>(UIObj("Device Icon", device.transform));
        Label("Device Name", device.transform);
        var input = player.GetComponent<PlayerInput>();
        var manager = Add<InputManager>(Obj("Input Manager"), m =>
        {
            m.player = player.transform;
            m.playerInput = input;
            // Hold time runs from 0.1 to 1 in fractions.
            m.buttonHoldSlider = Slider("Hold Time", controls.transform, 0.1f, 1f);
            m.inputField = Field("Hold Time Field", controls.transform);
            m.holdToRespondToggle = Toggle("Menus Stay Open", controls.transform);
            m.deviceUI = Add<CurrentDeviceUI>(device);
            m.flexPrompts = new List<FlexibleIconPrompt>();
            // menuAltNav is UI/Navigate from the player's own action asset.
            m.menuAltNav = InputActionReference.Create(input.actions["UI/Navigate"]);
            m.radialDeadzone = 0.1f;
        });
        // Moving the slider calls AdjustButtonHoldTime with its value.
        manager.buttonHoldSlider.onValueChanged.AddListener(manager.AdjustButtonHoldTime);
        manager.inputField.onEndEdit.AddListener(_ => manager.AdjustButtonHoldTime(12345)); // 12345: read the field
        manager.holdToRespondToggle.onValueChanged.AddListener(manager.ToggleMustHoldToRespond);
    }

    // ----- characters -----
    /// <summary>A pony as the character prefab lays it out: the sprite parts Appearance finds, the
    /// movement, dialogue, quest and voice components, and for a player the input.</summary>
    public static GameObject Pony(string name, Identity.PlayerStatuses status, float x, float y)
    {
        // Any status except NPC counts as a player.
        bool isPlayer = status != Identity.PlayerStatuses.NPC;
        var go = Obj(name, null, x, y);
        go.tag = "Character";
        // No gravity, and drag 10.
        Add<Rigidbody2D>(go, r => { r.gravityScale = 0; r.drag = 10; });
        Add<CircleCollider2D>(go, c => c.radius = 0.4f);

        // The part names are the paths Tint and other code look up, e.g. "Head/Eye/Iris" under
        // Body.
        var container = Obj("Animator Container", go.transform);
        var animator = Add<Animator>(container);
        var body = Part("Body", container.transform);
        Part("Bottom Legs", body); Part("Chest Fluff", body); Part("Tail", body);
        var head = Part("Head", body);
        Part("Bottom Ear", head); Part("Top Ear", head); Part("Mane", head); Part("Side Mane", head); Part("Beard", head); Part("Mustache", head);
        var eye = Obj("Eye", head).transform;
        var iris = Part("Iris", eye); Part("Eyelash", eye);
        var colliders = Obj("Colliders", go.transform);

        // EyeTrack is made first with the iris, then Movement with the eye tracker, and
        // eyes.movement closes the loop.
        Add<Identity>(go, i => { i.playerStatus = status; i.lastName = ""; });
        Add<Appearance>(go, a => { a.primaryHighlight = new Color(0.98f, 0.36f, 0.73f); a.secondaryHighlight = new Color(1f, 0.82f, 0.82f); a.voicePitch = 1; });
        var eyes = Add<EyeTrack>(go, e => e.iris = iris);
        var movement = Add<Movement>(go, m => { m.playerAnimator = animator; m.colliders = colliders.transform; m.eyeTrack = eyes; m.speed = 40; });
        eyes.movement = movement;
        // The held-object container in the mouth, whose item's animator ActivityHandler sets (a book while reading).
        var hold = Obj("Held Item", head, -0.4f, -0.2f);
        // The held item is offset 0.4 left and 0.2 down from the head.
        Add<ActivityHandler>(go, a => { a.heldObjectContainer = hold.transform; a.eyeTrack = eyes; });
        Add<SmallTalk>(go, s =>
        {
            // The chained assignment gives all five line lists one shared empty array.
            s.introductions = s.greetings = s.goodbyes = s.interruptions = s.hesitations = new Line[0];
            s.universalNames = new[] { "friend" };
        });

        var voice = Obj("Voice", go.transform);
        var source = Add<AudioSource>(voice);
        var handler = Add<AudioHandler>(voice);
        Add<AudioTransition>(voice, t =>
        {
            // Two named adjustments, Muted and Max Volume; transitions default to 0.03 seconds.
            t.adjustments = new[] { new Sound { name = "Muted", volume = 0, pitch = 1 }, new Sound { name = "Max Volume", volume = 1, pitch = 1 } };
            t.defaultDuration = 0.03f;
        });
        Add<SpeechSynthesizer>(go, s =>
        {
            s.audioHandler = handler; s.voice = source; s.voicePitch = 1;
            // The blip is 2205 samples at 44100 Hz, 0.05 seconds, at half volume.
            s.defaultBlip = new Sound { name = "Blip", clip = AudioClip.Create("Blip", 2205, 1, 44100, false), volume = 0.5f, pitch = 1 };
        });
        Add<QuestLog>(go);

        // The talk prompt: its clips show and hide the bubble as PromptRevealer sets Reveal and Hide.
        var prompt = Obj("Prompt", go.transform, 0, 1.2f);
        // The prompt floats 1.2 units above the pony, and its bubble starts hidden.
        var promptAnim = Add<Animator>(prompt);
        var bubble = UIObj("Bubble", prompt.transform);
        bubble.SetActive(false);
        // Each clip callback acts only when passed true.
        Clip(promptAnim, "Reveal", on => { if (on) bubble.SetActive(true); });
        Clip(promptAnim, "Hide", on => { if (on) bubble.SetActive(false); });
        // The prompt reveals within 4 units.
        var revealer = Add<PromptRevealer>(prompt, p => p.revealDistance = 4);
        Add<DialogueHandler>(go, d =>
        {
            d.player = isPlayer; d.talkRadius = 2; d.dialogueSpeed = 2; d.eyeTrack = eyes; d.promptRevealer = revealer;
        });

        if (isPlayer)
        {
            // Each player gets a new PonyActions asset, the Player map and the KeyboardMouse
            // scheme.
            var input = Add<PlayerInput>(go, p => { p.actions = new PonyActions().asset; p.defaultActionMap = "Player"; p.defaultControlScheme = "KeyboardMouse"; });
            var move = Add<MoveController>(go, m => { m.playerAnimator = animator; m.thisRB = go.GetComponent<Rigidbody2D>(); m.disabled = new List<string>(); });
            var interact = Add<InteractController>(go, i => { i.moveController = move; i.disabled = new List<string>(); });
            var talk = Add<DialogueController>(go);
            // Every triggered action is dispatched by name; names not listed reach only
            // PlayerAction, which is raised after the switch for every action, handled or not.
            input.onActionTriggered += ctx =>
            {
                switch (ctx.action.name)
                {
                    case "Move": move.Move(ctx); break;
                    case "Gallop": move.Gallop(ctx); break;
                    case "Walk": move.Walk(ctx); break;
                    case "Crouch": move.Crouch(ctx); break;
                    case "Jump": move.Jump(ctx); break;
                    case "Interact": interact.Interact(ctx); break;
                    case "Talk": talk.Talk(ctx); break;
                    // Input Manager and Pause Menu are found by name at each event, and the null
                    // check skips the call when no such object exists.
                    case "RadialMenu": GameObject.Find("Input Manager")?.GetComponent<InputManager>().AnalogStickAiming(ctx); break;
                    case "Cancel": GameObject.Find("Pause Menu")?.GetComponent<PauseMenu>().ISCancel(ctx); break;
                }
                PlayerAction?.Invoke(go, ctx);
            };
            // On a device change the Input Manager refreshes its device display.
            input.onControlsChanged += _ => GameObject.Find("Input Manager")?.GetComponent<InputManager>().UpdateInputDevice();
        }
        else
        {
            // An NPC gets a MasterScript with no acts.
            Add<MasterScript>(go, m => m.acts = new Act[0]);
            // QuestList starts an idle NPC's InvisibleBehaviour when it hands quests back: by default it keeps its start spot.
            var spot = Obj(name + "'s Spot", null, x, y).transform;
            // The spot is a root object named "<name>'s Spot" at the NPC's start position.
            Add<InvisibleBehaviour>(go, b => b.favoriteSpots = new List<InvisBehavFavoriteSpot> { new InvisBehavFavoriteSpot { spotLocation = spot } });
        }
        return go;
    }

    /// <summary>The other action handlers a feature's scene part wires to the player's PlayerInput events.</summary>
    public static event Action<GameObject, InputAction.CallbackContext> PlayerAction;

    /// <summary>
    /// Returns the sprite part's transform so that further parts can nest under it.
    /// </summary>
    static Transform Part(string name, Transform parent) => Add<SpriteRenderer>(Obj(name, parent)).transform;

    // ----- builders -----
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        // The object is parented without keeping its world position, then its local position is
        // set, so x and y are relative to the parent and z is 0.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    public static GameObject UIObj(string name, Transform parent)
    {
        // A UI object gets a RectTransform; no position is set.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        // set runs right after AddComponent and before the component is returned, so callers can
        // wire fields in one expression.
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// A TextMeshProUGUI on its own child object, with empty text unless given.
    /// </summary>
    public static TMP_Text Label(string name, Transform parent, string text = "") => Add<TextMeshProUGUI>(UIObj(name, parent), t => t.text = text);

    /// <summary>
    /// wholeNumbers limits the slider to integer steps between min and max.
    /// </summary>
    public static Slider Slider(string name, Transform parent, float min, float max, bool whole = false)
        => Add<Slider>(UIObj(name, parent), s => { s.minValue = min; s.maxValue = max; s.wholeNumbers = whole; });

    public static Toggle Toggle(string name, Transform parent) => Add<Toggle>(UIObj(name, parent));

    public static TMP_InputField Field(string name, Transform parent)
    {
        var go = UIObj(name, parent);
        // The field's text component is a Label named "Text" under it.
        return Add<TMP_InputField>(go, f => f.textComponent = Label("Text", go.transform));
    }

    public static Button Button(string name, Transform parent, string label, UnityAction onClick = null)
    {
        var go = UIObj(name, parent);
        Label("Label", go.transform, label);
        // The Button's caption is a child label named "Label"; onClick is added only when given.
        return Add<Button>(go, b => { if (onClick != null) b.onClick.AddListener(onClick); });
    }
}
