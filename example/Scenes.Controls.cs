// The controls settings: a rebind row per action of the game, the device display and the input prompts,
// laid out as InputManager and InputCustomizeButton read them.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ICB = InputCustomizeButton;

public static partial class Scenes
{
    // (actions, label, type, direction, gamepadOffset, joystickOffset), offsets set to PonyActions' layout
    // (Interact is in both maps: the row rebinds both):
    // Navigate's gamepad stick parts sit at 11-14 (its arrows take 6-9); a joystick row's index is 2 plus
    // its offset: Move's stick 11, Navigate's 16, SwapMenu's buttons 7 and 8.
    static readonly (string action, string label, ICB.controlTypes type, ICB.vectorDirections dir, int pad, int joy)[] ControlRows =
    {
        ("Player/Move", "Move Up", ICB.controlTypes.vector2, ICB.vectorDirections.Up, 0, 9),
        ("Player/Move", "Move Down", ICB.controlTypes.vector2, ICB.vectorDirections.Down, 0, 9),
        ("Player/Move", "Move Left", ICB.controlTypes.vector2, ICB.vectorDirections.Left, 0, 9),
        ("Player/Move", "Move Right", ICB.controlTypes.vector2, ICB.vectorDirections.Right, 0, 9),
        ("Player/RadialMenu", "Reply Wheel", ICB.controlTypes.button, 0, 0, 0),
        ("Player/Talk", "Talk", ICB.controlTypes.button, 0, 0, 0),
        ("Player/Interact,UI/Interact", "Interact", ICB.controlTypes.button, 0, 0, 0),
        ("Player/Jump", "Jump", ICB.controlTypes.button, 0, 0, 0),
        ("Player/Crouch", "Crouch", ICB.controlTypes.button, 0, 0, 0),
        ("Player/Gallop", "Gallop", ICB.controlTypes.button, 0, 0, 0),
        ("Player/Walk", "Walk", ICB.controlTypes.button, 0, 0, 0),
        ("Player/Pickup", "Pick Up", ICB.controlTypes.button, 0, 0, 0),
        ("Player/Use", "Use", ICB.controlTypes.button, 0, 0, 0),
        ("Player/Sit", "Sit", ICB.controlTypes.button, 0, 0, 0),
        ("Player/ToggleMusic", "Music", ICB.controlTypes.button, 0, 0, 0),
        ("UI/Navigate", "Menu Up", ICB.controlTypes.vector2, ICB.vectorDirections.Up, 5, 14),
        ("UI/Navigate", "Menu Down", ICB.controlTypes.vector2, ICB.vectorDirections.Down, 5, 14),
        ("UI/Navigate", "Menu Left", ICB.controlTypes.vector2, ICB.vectorDirections.Left, 5, 14),
        ("UI/Navigate", "Menu Right", ICB.controlTypes.vector2, ICB.vectorDirections.Right, 5, 14),
        ("UI/Submit", "Confirm", ICB.controlTypes.button, 0, 0, 0),
        ("UI/Cancel", "Back", ICB.controlTypes.button, 0, 0, 0),
        ("UI/SwapMenu", "Previous Menu", ICB.controlTypes.axis, ICB.vectorDirections.Left, 0, 5),
        ("UI/SwapMenu", "Next Menu", ICB.controlTypes.axis, ICB.vectorDirections.Right, 0, 6),
    };

    static partial void MainControls(GameObject player, Transform ui)
    {
        var manager = GameObject.Find("Input Manager").GetComponent<InputManager>();
        var settings = ui.Find("Settings");
        var controls = settings.Find("Controls");
        var actions = player.GetComponent<PlayerInput>().actions;
        var pm = settings.GetComponent<PMSettings>();

        // The rebind list scrolls to the selected row.
        var list = UIObj("Bindings", controls);
        var content = UIObj("Content", list.transform);
        Add<ScrollRect>(list, s => s.content = (RectTransform)content.transform);
        Add<AutoScroll>(list);
        manager.inputButtonsParent = content.transform;

        foreach (var r in ControlRows)
        {
            var row = UIObj(r.label, content.transform);
            Label("Name", row.transform, r.label);
            var go = UIObj("Binding", row.transform);
            Add<Image>(go);
            var button = Add<Button>(go);
            Label("Text", go.transform);
            Add<Image>(UIObj("Frame", go.transform));
            Add<Image>(UIObj("Warning", go.transform), i => i.enabled = false); // the 3rd Image: duplicate warning
            var b = Add<ICB>(go, c =>
            {
                c.refActions = r.action.Split(',').Select(a => InputActionReference.Create(actions[a])).ToArray();
                c.pMSettings = pm;
                c.controlType = r.type; c.vectorDirection = r.dir;
                c.gamepadOffset = r.pad; c.joystickOffset = r.joy;
            });
            button.onClick.AddListener(b.SetNewBinding);
        }

        // InputManager finds its rows in Awake and reads them in Start, and GetComponentInChildren finds
        // nothing under a hidden panel: the scene opens with the settings shown and closes them after
        // its first frame, as the game's scene did.
        var shown = new[] { controls, settings, ui.Find("Pause Menu/Pause Screen") }.Where(t => t != null && !t.gameObject.activeSelf).ToList();
        foreach (var t in shown) t.gameObject.SetActive(true);
        void Close() { Engine.FrameEnded -= Close; foreach (var t in shown) if (t) t.gameObject.SetActive(false); }
        Engine.FrameEnded += Close;

        // Opening the Controls tab refreshes the device and its rows, as PMSettings.ChangeMenus(1) does.
        pm.menuSelectSlider.onValueChanged.AddListener(v => { if ((int)v == 1) manager.UpdateInputDevice(); });
        manager.deviceUI.inputManager = manager;
        manager.deviceUI.allDeviceIcons = new[] { Resources.Load<Sprite>("Icons/Keyboard Mouse"), Resources.Load<Sprite>("Icons/Controller") };

        // The talk prompt over a character shows the Talk control of the device in use.
        var npc = GameObject.Find("Clover");
        if (npc != null)
        {
            var key = UIObj("Talk Key", npc.transform.Find("Prompt/Bubble"));
            Label("Key", key.transform);
            Add<FlexibleIconPrompt>(key, f => f.actionReference = InputActionReference.Create(actions["Player/Talk"]));
        }
        foreach (var f in Object.FindObjectsOfType<FlexibleIconPrompt>(true))
            if (!manager.flexPrompts.Contains(f)) manager.flexPrompts.Add(f);
    }
}
