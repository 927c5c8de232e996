// The customisation station of the main scene: the interaction spot, its panel (identity, tabs with
// model buttons and colour cards, the voice page), the mirror with the player's reflection.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The colour parts the customiser names, in CharacterList's order.</summary>
    public static readonly string[] ColorParts = { "Coat", "Iris", "Mane", "Side Mane", "Beard", "Mustache", "Tail", "Primary Highlight", "Secondary Highlight" };

    /// <summary>
    /// It looks up "Audio Manager" and "Character List" with GameObject.Find, so the managers must
    /// already exist, and it reads the player's PlayerInput, Appearance, Movement and child
    /// Animator.
    /// </summary>
    static partial void MainCustomize(GameObject player, Transform ui)
    {
        var input = player.GetComponent<PlayerInput>();
        // Action references are made from the player's own action asset, so the prompt icon and
        // the blocked actions name the same actions the player's PlayerInput raises.
        InputActionReference Ref(string action) => InputActionReference.Create(input.actions[action]);
        // Icons load from Resources under Sprites/UI by name.
        Sprite Icon(string path) => Resources.Load<Sprite>("Sprites/UI/" + path);

        // The character prefab's looks: its parts and the colour locks a new character has (as CharacterList's upgrade sets them).
        var look = player.GetComponent<Appearance>();
        // The chained assignment gives mane, side mane, tail and lashes model 1.
        look.maneID = look.sideManeID = look.tailID = look.lashesID = 1;
        // lockedTo is read by index alongside ColorParts: Side Mane, Beard, Mustache, Tail and
        // Primary Highlight lock to Mane, Secondary Highlight to Coat, and Coat, Iris and Mane
        // have an empty entry.
        string[] lockedTo = { "", "", "", "Mane", "Mane", "Mane", "Mane", "Mane", "Coat" };
        // One SuperDictionary per part, with the part as variableName and its lock target as
        // variableData, in ColorParts order.
        look.colorLocks = ColorParts.Select((p, i) => new SuperDictionary { variableName = p, variableData = lockedTo[i] }).ToList();
        // Voice 1 says each letter with a sound of its own (blank placeholder clips named by their letter).
        var letters = "abcdefghijklmnopqrstuvwxyz".Select(c => new charPronounciation { character = c, pronounciation = new Sound { name = c.ToString(), clip = AudioClip.Create(c.ToString(), 2205, 1, 44100, false), volume = 0.5f, pitch = 1 } });
        // Voice 1 joins the voice 0 that Managers created with no pronunciations.
        GameObject.Find("Audio Manager").GetComponent<VoicePackList>().voicePacks.Add(new VoicePack { voiceID = 1, pronounciations = letters.ToList() });

        // The prefab's sprites are tinted as its Appearance colours say (the editor shows them so).
        Tint(player.transform.Find("Animator Container/Body"), look);

        // The mirror: a copy of the pony's sprites that Appearance passes every change to.
        var reflection = Obj("Player Reflection", Obj("Mirror", null, -8, 2).transform);
        // The mirror stands at (-8, 2) with the reflection at its origin. The reflection copies
        // the names of Pony's sprite parts so that Tint's paths resolve on both; it has no
        // colliders, voice or prompt.
        var reflAnimator = Add<Animator>(Obj("Animator Container", reflection.transform));
        var body = Part("Body", reflAnimator.transform);
        Part("Bottom Legs", body); Part("Chest Fluff", body); Part("Tail", body);
        var head = Part("Head", body);
        foreach (var p in new[] { "Bottom Ear", "Top Ear", "Mane", "Side Mane", "Beard", "Mustache" }) Part(p, head);
        var eye = Obj("Eye", head).transform; Part("Iris", eye); Part("Eyelash", eye);
        // The reflection is an NPC with an empty last name.
        Add<Identity>(reflection, i => { i.playerStatus = Identity.PlayerStatuses.NPC; i.lastName = ""; });
        // The reflection's own Appearance starts with pitch 1 and its default colours, which Tint
        // then puts on its sprites.
        look.reflection = Add<Appearance>(reflection, a => a.voicePitch = 1);
        Tint(body, look.reflection);
        Add<PlayerReflection>(reflection, r =>
        {
            // PlayerReflection is given the player's transform, its first child Animator, its
            // Movement and the reflection's own Animator.
            r.player = player.transform; r.playerAnimator = player.GetComponentInChildren<Animator>(); r.playerMove = player.GetComponent<Movement>();
            r.reflectionAnimator = reflAnimator; r.mirrorOriginPoint = 2;
        });

        // The panel: CustomizeChar on the always-active root, the contents shown while engaged.
        var root = UIObj("Customization", ui);
        // The root carries the scripts and stays active; only this panel under it is hidden.
        var panel = UIObj("Customize Panel", root.transform);
        panel.SetActive(false);
        // PanelClips gets a new Animator on the root and the hidden panel, so the panel appears
        // only once that animator's "Active" is set.
        Add<PanelClips>(root, c => { c.animator = Add<Animator>(root); c.panel = panel; });
        var cc = Add<CustomizeChar>(root, c =>
        {
            // CustomizeChar reads the CharacterList from the object named "Character List".
            c.characterList = GameObject.Find("Character List").GetComponent<CharacterList>();
            // Six empty slider lists; of these only traitSliders receives a slider here, the voice
            // pitch.
            c.bodySliders = new List<Slider>(); c.headSliders = new List<Slider>(); c.faceSliders = new List<Slider>();
            c.maneSliders = new List<Slider>(); c.tailSliders = new List<Slider>(); c.traitSliders = new List<Slider>();
        });

        // The station the player walks into and engages with Interact.
        var station = Obj("Customization Station", null, -6, 0);
        // The station at (-6, 0) has a 2 by 2 trigger box tagged "Interact Trigger" and a child
        // circle of radius 3 tagged "Button Prompt Trigger", so the two colliders are told apart
        // by tag.
        station.tag = "Interact Trigger";
        Add<BoxCollider2D>(station, c => { c.isTrigger = true; c.size = new Vector2(2, 2); });
        var range = Obj("Prompt Range", station.transform);
        range.tag = "Button Prompt Trigger";
        Add<CircleCollider2D>(range, c => { c.isTrigger = true; c.radius = 3; });
        // The prompt floats 1.5 units above the station, with a Button Icon bound to
        // Player/Interact and an empty Key label under it.
        var prompt = Obj("Prompt", station.transform, 0, 1.5f);
        Add<Animator>(prompt);
        var flex = Add<FlexibleIconPrompt>(Obj("Button Icon", prompt.transform), f => f.actionReference = Ref("Player/Interact"));
        Label("Key", flex.transform);
        var trigger = Add<InteractTrigger>(station, t =>
        {
            t.interactUI = root; t.customizeChar = cc; t.interactPrompt = prompt.transform; t.flexIcon = flex;
            // UI/SwapMenu is the same action MenuSelect is given below, listed here for the
            // trigger to block while a text is edited.
            t.textEditBlocksThese = new List<InputActionReference> { Ref("UI/SwapMenu") };
            // The camera point sits 1 unit above the station.
            t.positioningSpeed = 2; t.lockRadius = 0.5f; t.willLockCamera = true; t.camPOI = Obj("Camera Point", station.transform, 0, 1).transform;
        });

        // Tabs: the slider's value is the tab; a dropdown lists the sub-panels of the tab.
        var tabs = Slider("Tabs", panel.transform, 0, 5, true);
        // Whole numbers from 0 to 5 give six slider values, one per entry of tabNames.
        var menu = Add<MenuSelect>(tabs.gameObject, m => { m.customizeChar = cc; m.swapMenuAction = Ref("UI/SwapMenu"); });
        cc.menuSelect = menu;
        var portraits = Add<RefreshItemPortraits>(tabs.gameObject, r => r.readScripts = new List<TransformCollection>());
        // Listeners run in the order added: the menus change before the portraits refresh.
        tabs.onValueChanged.AddListener(_ => menu.ChangeMenus());
        tabs.onValueChanged.AddListener(portraits.Trigger);

        var dropdownGo = UIObj("Section Dropdown", panel.transform);
        // The caption label comes first, then a hidden Template/Viewport/Content/Item chain whose
        // Toggle item passes its change through SubMenuDropdownLink.
        var dropdown = Add<TMP_Dropdown>(dropdownGo, d => d.captionText = Label("Label", dropdownGo.transform));
        var template = UIObj("Template", dropdownGo.transform);
        template.SetActive(false);
        dropdown.template = (RectTransform)template.transform;
        var item = Add<Toggle>(UIObj("Item", UIObj("Content", UIObj("Viewport", template.transform).transform).transform));
        dropdown.itemText = Label("Item Label", item.transform);
        item.onValueChanged.AddListener(Add<SubMenuDropdownLink>(item.gameObject).PassLink);
        var links = Add<DropdownLinkHandler>(dropdownGo, d =>
        {
            d.arrow = Add<Image>(UIObj("Arrow", dropdownGo.transform));
            // One remembered sub-menu index per tab, each starting at the first.
            d.activeSubMenu = new List<int> { 0, 0, 0, 0, 0, 0 };
            // Filled in the tab loop below, one DropdownItemList per tab in tab order.
            d.menuLinkList = new List<DropdownItemList>();
        });
        menu.dropdownHandler = links;

        var cards = Add<TransformCollection>(UIObj("Color Cards", panel.transform), t => { t.collectionName = "Color Cards"; t.objects = new List<Transform>(); });
        // CustomizeChar shares the one collection that every colour card joins.
        cc.allColorCards = cards;
        // The holder is inactive, so its Lock Target button, with an empty label, never shows
        // itself; ColorCardCompiler is given it as the button prefab.
        var prefabs = Obj("Customize Prefabs");
        prefabs.SetActive(false);
        var lockTarget = Button("Lock Target", prefabs.transform, "").transform;
        // One outline material is shared by every lock button's FancyHighlight.
        var outline = new Material(Shader.Find("Outline"));

        // A tab holds sub-panels, each with the model buttons of a part; the tab names its colour cards.
        var mans = new List<ColorManager>[6];
        // mans and tabPanels are indexed by tab, in the order of tabNames and subPanels.
        var tabPanels = new Transform[6];
        string[] tabNames = { "Body", "Head", "Face", "Mane", "Tail", "Traits" };
        string[][] subPanels = { new[] { "Coat" }, new[] { "Head" }, new[] { "Eyes" }, new[] { "Mane", "Side Mane", "Beard", "Mustache" }, new[] { "Tail" }, new[] { "Voice", "Highlights" } };
        for (int i = 0; i < 6; i++)
        {
            var tab = UIObj(tabNames[i], panel.transform);
            // Only the Body tab starts shown.
            tab.SetActive(i == 0);
            tabPanels[i] = tab.transform;
            mans[i] = new List<ColorManager>();
            // Add runs the setter before returning, so the lambda reads i within the same loop
            // pass.
            var readers = Add<TransformCollection>(tab, t => { t.collectionName = tabNames[i]; t.objects = new List<Transform>(); });
            portraits.readScripts.Add(readers);
            var list = new DropdownItemList { menuLinks = new List<string>(), menuPanels = new List<Transform>() };
            links.menuLinkList.Add(list);
            foreach (var name in subPanels[i])
            {
                var sub = UIObj(name, tab.transform);
                // The first sub-panel of each tab starts shown, since menuPanels is empty only
                // before its first entry is added.
                sub.SetActive(list.menuPanels.Count == 0);
                list.menuLinks.Add(name); list.menuPanels.Add(sub.transform);
                // Each sub-panel maps to the part its model buttons change, how many buttons, and
                // the colour cards it adds. "Mane" falls to the default and gives four Mane
                // buttons and a Mane card; "Voice" gives two buttons and no card; "Highlights"
                // gives no buttons and two cards.
                var (part, count, colours) = name switch
                {
                    "Coat" => ("Chest", 3, new[] { "Coat" }),
                    "Head" => ("Head", 3, new string[0]),
                    "Eyes" => ("Lashes", 3, new[] { "Iris" }),
                    "Voice" => ("Voice", 2, new string[0]),
                    "Highlights" => ((string)null, 0, new[] { "Primary Highlight", "Secondary Highlight" }),
                    _ => (name, 4, new[] { name })
                };
                // A null part adds no model buttons; each Items list joins the tab's
                // TransformCollection, which RefreshItemPortraits reads.
                if (part != null) readers.objects.Add(Items(part, count, sub.transform, cc));
                // Cards are made in tab order and all parented to the one Color Cards object.
                foreach (var c in colours) mans[i].Add(Card(c));
            }
        }
        // menus holds the tab panels in slider order, and each tab's card managers go to its own
        // array.
        menu.menus = tabPanels;
        menu.bodyMans = mans[0].ToArray(); menu.headMans = mans[1].ToArray(); menu.faceMans = mans[2].ToArray();
        menu.maneMans = mans[3].ToArray(); menu.tailMans = mans[4].ToArray(); menu.traitsMans = mans[5].ToArray();

        // Pitch runs from 1 to 9 in fractions, in the Traits tab's Voice sub-panel, and calls
        // ModifyVoicePitch as it moves.
        var pitch = Slider("Voice Pitch", tabPanels[5].Find("Voice"), 1, 9);
        pitch.onValueChanged.AddListener(cc.ModifyVoicePitch);
        cc.traitSliders.Add(pitch);
        // For menu 5, Traits, the pitch slider is named as the first control, typed as a slider.
        menu.firstButtonOverrides.Add(new FirstButtonOverride { button = pitch.transform, menuIndex = 5, buttonType = FirstButtonOverride.buttonTypes.slider });

        // Name, last name, gender and the random name.
        var idPanel = UIObj("Identity", panel.transform);
        var push = Add<PushItemToTop>(idPanel);
        var mod = Add<IdentityMod>(idPanel, m => { m.customizeChar = cc; m.nameInput = Field("Name", idPanel.transform); m.lastNameInput = Field("Last Name", idPanel.transform); });
        cc.nameField = mod.nameInput; cc.lastNameField = mod.lastNameInput;
        foreach (var field in new[] { mod.nameInput, mod.lastNameInput })
        {
            // Selecting a name field turns safety on in the trigger and the menu and pushes the
            // identity panel up; deselecting turns safety off again. Host.Set raises onEndEdit and
            // onSubmit but neither of these.
            field.onSelect.AddListener(_ => { trigger.ToggleSafety(true); menu.ToggleSafety(true); push.PushUp(); });
            field.onDeselect.AddListener(_ => { trigger.ToggleSafety(false); menu.ToggleSafety(false); });
        }
        // ChangeName and ChangeLastName run when editing of their field ends.
        mod.nameInput.onEndEdit.AddListener(_ => mod.ChangeName());
        mod.lastNameInput.onEndEdit.AddListener(_ => mod.ChangeLastName());
        var gender = Button("Gender", idPanel.transform, "Gender");
        Add<Image>(gender.gameObject);
        // The icons are listed Female first, then Male.
        cc.genderButton = Add<IconSwap>(gender.gameObject, s => s.iconImages = new[] { Icon("Female"), Icon("Male") });
        gender.onClick.AddListener(mod.ChangeGender);
        // The listeners run in order: ChangeGender first, then the icon swap with -1.
        gender.onClick.AddListener(() => cc.genderButton.SwapIconImage(-1));
        var random = Add<RandomName>(idPanel, r =>
        {
            r.customizeChar = cc; r.fullNameChance = 50; r.compoundNounChance = 30;
            r.staticAdjectives = new List<string> { "Bright", "Gentle", "Swift", "Quiet" };
            r.staticNouns = new List<CompoundNoun>
            {
                new CompoundNoun { noun = "Star", prefixCompound = true }, new CompoundNoun { noun = "Song", suffixCompound = true },
                new CompoundNoun { noun = "Moon", prefixCompound = true, suffixCompound = true }, new CompoundNoun { noun = "Willow" },
            };
            r.flexibleNouns = new[]
            {
                new FlexibleNoun { compoundNoun = new CompoundNoun { noun = "Cloud", prefixCompound = true }, adjSuffix = FlexibleNoun.Suffixes.y },
                new FlexibleNoun { compoundNoun = new CompoundNoun { noun = "Breeze", suffixCompound = true }, adjReplacesLastLetter = true, adjSuffix = FlexibleNoun.Suffixes.y },
            };
        });
        // Random Name calls GenerateName; Done calls TogglePanel.
        Button("Random Name", idPanel.transform, "Random", random.GenerateName);
        Button("Done", panel.transform, "Done", cc.TogglePanel);

        // The colour cards stay shown beside the tabs (CorrectUI finds the lock of every locked part); each tab refreshes its own.
        ColorManager Card(string part)
        {
            // A card is named after its part, e.g. "Mane Color Card", and listed in the shared
            // collection.
            var go = UIObj(part + " Color Card", cards.transform);
            cards.objects.Add(go.transform);
            var man = Add<ColorManager>(go, m =>
            {
                m.ponyPart = part; m.customizeChar = cc;
                // The hue, saturation and value sliders each run from 0 to 1.
                m.slider_Hue = Slider("Hue", go.transform, 0, 1); m.slider_Saturation = Slider("Saturation", go.transform, 0, 1); m.slider_Value = Slider("Value", go.transform, 0, 1);
            });
            var tint = Add<Image>(UIObj("Preview Tint", go.transform));
            var lockButton = Button("Lock", go.transform, "Lock");
            lockButton.gameObject.SetActive(part != "Coat"); // the body-type card never shows its lock
            var lockImage = Add<Image>(lockButton.gameObject);
            var fancy = Add<FancyHighlight>(lockButton.gameObject, f => { f.outlineMaterial = outline; f.outlineThis = lockImage; f.colorThis = lockImage; });
            // ButtonExtras starts disabled.
            var extras = Add<ButtonExtras>(lockButton.gameObject, b => { b.fancyHighlight = fancy; b.enabled = false; });
            var reveal = Add<ExtraUIReveal>(lockButton.gameObject);
            var icon = UIObj("Lock Icon", go.transform);
            Add<Image>(icon, i => i.color = new Color(0.0754717f, 0.0754717f, 0.0754717f));
            var swap = Add<IconSwap>(icon, s => s.iconImages = new[] { Icon("Unlocked"), Icon("Locked") });
            var unlock = Button("Unlock", icon.transform, "Unlock");
            // The Unlock button starts with its Button component disabled; its click calls
            // SimpleUnlock.
            unlock.enabled = false;
            var colorLock = Add<ColorLock>(lockButton.gameObject, l =>
            {
                // The ColorLock on the lock button gets the lock icon, the label, the tint
                // preview, the ButtonExtras, its own card and the card collection.
                l.lockIcon = swap; l.lockLablel = Label("Lock Label", go.transform); l.colorPreviewTint = tint.transform;
                l.fancyStuff = extras; l.thisColorCard = man; l.allColorCards = cards;
            });
            unlock.onClick.AddListener(colorLock.SimpleUnlock);
            // The list's backdrop: the compiler's callback hides it before the chosen button is read, so the buttons sit beside it.
            var lockList = UIObj("Lock List", go.transform);
            lockList.SetActive(false);
            reveal.panel = lockList.transform;
            // The selection listener starts disabled with an empty list; when the selection
            // leaves, it hides the list and disables itself again.
            var listener = Add<UISelectionListener>(lockList, s => { s.uIElements = new List<Selectable>(); s.enabled = false; });
            listener.onOffSelection.AddListener(() => { reveal.ToggleSecretPanel(false); listener.enabled = false; });
            var compiler = Add<ColorCardCompiler>(lockList, c =>
            {
                c.cardToExclude = man; c.cardCollection = cards; c.selectionListener = listener; c.colorLock = colorLock;
                // Lock target buttons are made under the card's Lock Targets object, so Host.Find
                // reads them as "<part> Color Card/Lock Targets/<label>".
                c.buttonParent = UIObj("Lock Targets", go.transform).transform; c.buttonPrefab = lockTarget;
            });
            // Listeners run in order, so the list is revealed before the compiler fills it.
            lockButton.onClick.AddListener(() => reveal.ToggleSecretPanel(true));
            lockButton.onClick.AddListener(compiler.CompileNewLockList);
            return man;
        }
    }

    /// <summary>A part's model buttons, ordered by item ID as ReadAppearance reads them.</summary>
    static Transform Items(string part, int count, Transform parent, CustomizeChar cc)
    {
        // The list is named "<part> Items" and gets one slot per ID from 0 to count - 1; a count
        // of 0 gives an empty list.
        var list = UIObj(part + " Items", parent);
        for (int id = 0; id < count; id++)
        {
            var slot = UIObj("Item " + id, list.transform);
            // The portrait sprite is found by part and ID: part "Mane", ID 2 loads
            // "Sprites/Customization/Portraits/Mane 2".
            Add<Image>(UIObj("Portrait", slot.transform), i => i.sprite = Resources.Load<Sprite>("Sprites/Customization/Portraits/" + part + " " + id));
            // The clickable object "<part> <id>" has an Image and a Mask that hides that image.
            var go = UIObj(part + " " + id, slot.transform);
            Add<Image>(go);
            Add<Mask>(go, m => m.showMaskGraphic = false);
            // itemID fixes the ID handed to this slot's ModelChangeButton, whose PassItemInfo the
            // Button calls on click.
            int itemID = id;
            var change = Add<ModelChangeButton>(go, m => { m.ponyPart = part; m.itemID = itemID; });
            Add<Button>(go).onClick.AddListener(change.PassItemInfo);
        }
        // ReadAppearance and ItemPortraitMaterialClear sit on the list itself, added after all
        // slots.
        Add<ReadAppearance>(list, r => r.customizeChar = cc);
        Add<ItemPortraitMaterialClear>(list, c => c.itemPortraits = new List<Image>());
        return list.transform;
    }

    static void Tint(Transform body, Appearance a)
    {
        // An empty path means the body itself; any other path is looked up under it, so every
        // listed path must exist and hold a SpriteRenderer.
        void Set(string path, Color c) => (path == "" ? body : body.Find(path)).GetComponent<SpriteRenderer>().color = c;
        // The coat colour goes to the body, legs, chest fluff, head and both ears; the remaining
        // parts take their own colour fields.
        foreach (var p in new[] { "", "Bottom Legs", "Chest Fluff", "Head", "Head/Bottom Ear", "Head/Top Ear" }) Set(p, a.coatColor);
        Set("Head/Eye/Iris", a.irisColor); Set("Head/Mane", a.maneColor); Set("Head/Side Mane", a.sideManeColor);
        Set("Head/Beard", a.beardColor); Set("Head/Mustache", a.mustacheColor); Set("Tail", a.tailColor);
    }
}

/// <summary>Stands in for the panel's Enable/Disable animation clips: the panel is shown while the animator's
/// "Active" is on (switched after the frame's input, as the animator's update would).</summary>
public class PanelClips : MonoBehaviour
{
    public Animator animator;
    public GameObject panel;
    /// <summary>
    /// The panel is written only on a difference, so its activity changes, and Host records it,
    /// only when "Active" flips.
    /// </summary>
    void Update() { if (panel.activeSelf != animator.GetBool("Active")) panel.SetActive(animator.GetBool("Active")); }
}
