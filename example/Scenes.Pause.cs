// The pause menu's part of the main scene: the main panel's buttons, the settings panel (PMSettings) with its
// tabs General / Controls / Visual / Audio, the tab slider, the section dropdown, the reset buttons and the
// warning pop-ups, the display settings, the mixer's channel sliders and the music.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MainPause(GameObject player, Transform ui)
    {
        var pm = ui.Find("Pause Menu").GetComponent<PauseMenu>();
        Transform main = pm.menuPanels[0], settings = ui.Find("Settings");
        var gm = GameObject.Find("General Manager").GetComponent<GeneralManager>();
        var input = player.GetComponent<PlayerInput>();
        var pms = Add<PMSettings>(settings.gameObject, s => { s.pauseMenu = pm; s.generalManager = gm; });
        pm.settingsScript = pms;

        main.Find("Resume").GetComponent<Button>().onClick.AddListener(pm.TogglePause);
        Button("Settings", main, "Settings", () => pm.ChangeScreens(1));
        Button("Quit", main, "Quit", pm.ExitGame);
        var back = settings.Find("Back").GetComponent<Button>();
        back.onClick.AddListener(() => pm.ChangeScreens(0));

        // General: the dialogue sub-panel (the base's controls; Skip Player Responses is wired by the dialogue part)
        // and the highlight sub-panel (the base's).
        var general = settings.Find("General");
        gm.textSpeedSlider.onValueChanged.AddListener(gm.AdjustDialogueSpeed);
        gm.textSpeedField.onEndEdit.AddListener(_ => gm.AdjustDialogueSpeed(12345)); // 12345: read the field
        gm.displayInstantToggle.onValueChanged.AddListener(gm.ToggleInstantDialogue);

        // Visual: fullscreen, resolution, VSync.
        var visual = UIObj("Visual", settings);
        var vm = Add<VisualsManager>(Obj("Visuals Manager"), v =>
        {
            v.fullscreenToggle = Toggle("Fullscreen", visual.transform);
            v.vSyncToggle = Toggle("VSync", visual.transform);
        });
        var res = Dropdown("Resolution", visual.transform, out _);
        typeof(VisualsManager).GetField("resolutionDropdown", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, res);
        vm.fullscreenToggle.onValueChanged.AddListener(vm.ToggleFullscreen);
        res.onValueChanged.AddListener(vm.SetResolution);
        vm.vSyncToggle.onValueChanged.AddListener(vm.ToggleVSync);

        // Audio: a slider per exposed mixer channel; the music (ToggleMusic mutes it) and the UI sounds.
        var audio = UIObj("Audio", settings);
        var sliders = new List<Slider>();
        foreach (var channel in new[] { "Master", "Music", "Effects" })
        {
            var s = Slider(channel + " Volume", audio.transform, 0.0001f, 1f);
            s.value = 1;
            var c = Add<AudioChannelSlider>(s.gameObject, a => { a.mixer = pm.audioMixer; a.channelName = channel; });
            s.onValueChanged.AddListener(c.SetLevel);
            sliders.Add(s);
        }
        var music = Add<AudioSource>(Obj("Music"), a => { a.clip = AudioClip.Create("Theme", 441000, 2, 44100, false); a.loop = true; a.volume = 0.6f; });
        var toggle = Add<MusicToogle>(music.gameObject, m => m.theMusic = music);
        input.onActionTriggered += ctx => { if (ctx.action.name == "ToggleMusic") toggle.Toggle(ctx); };
        var mm = Add<MixerManager>(Obj("Mixer Manager"), m =>
        {
            m.mixer = pm.audioMixer;
            m.UISounds = Add<AudioSource>(Obj("UI Sounds", m.transform), a => a.mute = true);
            m.soundsToPlayOnStart = new[] { music };
            m.volumeSliders = sliders.ToArray();
        });

        // The tabs, the slider that swaps them (Q/E) and the "Default <tab>" and "Reset All" buttons.
        var tabs = new[] { general, settings.Find("Controls"), visual.transform, audio.transform };
        foreach (var t in tabs.Skip(1)) t.gameObject.SetActive(false);
        var reset = Button("Reset Defaults", settings, "Default General");
        var rtd = Add<ResetToDefaults>(reset.gameObject, r => { r.PMScript = pms; r.thisText = reset.GetComponentInChildren<TMP_Text>(true); });
        reset.onClick.AddListener(rtd.TogglePopUp);
        var resetAll = Button("Reset All", settings, "Reset All", () => pms.TogglePopUp("1"));

        // The section dropdown lists the current tab's sub-panels; each item jumps to its panel.
        var section = Dropdown("Section", settings, out var sItem);
        var link = Add<SubMenuDropdownLink>(sItem.gameObject);
        sItem.onValueChanged.AddListener(link.PassLink);
        var links = Add<DropdownLinkHandler>(section.gameObject, h =>
        {
            h.arrow = Add<Image>(UIObj("Arrow", section.transform));
            h.activeSubMenu = new List<int> { 0, 0, 0, 0 };
            h.menuLinkList = tabs.Select(t => t == general
                ? new DropdownItemList { menuLinks = new List<string> { "Dialogue", "Highlights" }, menuPanels = new List<Transform> { general.Find("Dialogue"), general.Find("Highlights") } }
                : new DropdownItemList { menuLinks = new List<string> { t.name }, menuPanels = new List<Transform> { t } }).ToList();
        });
        var select = Slider("Menu Select", settings, 0, tabs.Length - 1, true);
        var ms = Add<MenuSelect>(select.gameObject, m =>
        {
            m.menus = tabs; m.resetButton = rtd; m.dropdownHandler = links;
            m.swapMenuAction = InputActionReference.Create(input.actions["UI/SwapMenu"]);
        });
        select.onValueChanged.AddListener(_ => ms.ChangeMenus());
        pm.settingsButtons = new[] { section.gameObject, back.gameObject };

        // The warning pop-ups, opened by number ("4/message"): reset all, a notice, the rebind wait, reset a tab.
        var popUp = UIObj("Pop Up Warning", pm.pauseMenu.transform);
        popUp.SetActive(false);
        Add<PopUpLockout>(popUp, l => { l.buttonsToDisable = new[] { back, reset, resetAll }; l.menuSwapToDisable = select; });
        string[] names = { "Reset All Warning", "Notice", "Rebind Warning", "Reset Warning" };
        var warnings = new Transform[names.Length];
        var firstButtons = new Button[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            var w = UIObj(names[i], popUp.transform);
            w.SetActive(false);
            Label("Message", w.transform, i == 0 ? "You are about to reset all settings back to their original values." : "");
            bool confirm = i == 0 || i == 3, all = i == 0;
            if (confirm) Button("Confirm", w.transform, "Confirm", () => { pms.ResetAllSettings(!all); pms.TogglePopUp("0"); });
            firstButtons[i] = Button(confirm ? "Cancel" : "OK", w.transform, confirm ? "Cancel" : "OK", () => pms.TogglePopUp("0"));
            warnings[i] = w.transform;
        }
        pms.popUpWarning = popUp.transform; pms.popUpWarnings = warnings; pms.popUpButtons = firstButtons;
        pms.menuSelectSlider = select; pms.subMenus = tabs;
        pms.visualsManager = vm; pms.mixerManager = mm;
        pms.inputManager = GameObject.Find("Input Manager").GetComponent<InputManager>();
    }

    /// <summary>A dropdown as the editor makes one: a caption and a hidden Template/Viewport/Content/Item list.</summary>
    static TMP_Dropdown Dropdown(string name, Transform parent, out Toggle item)
    {
        var go = UIObj(name, parent);
        var template = UIObj("Template", go.transform);
        var it = item = Toggle("Item", UIObj("Content", UIObj("Viewport", template.transform).transform).transform);
        var d = Add<TMP_Dropdown>(go, x => { x.template = (RectTransform)template.transform; x.itemText = Label("Item Label", it.transform); x.captionText = Label("Label", go.transform); });
        template.SetActive(false);
        return d;
    }
}
