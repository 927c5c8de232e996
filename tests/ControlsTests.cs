/*
 * Drives the pause menu's Controls tab and the hint display through the GameTest command helpers,
 * checking both what is shown and what the input system then does. Rebinds, hold time and the
 * menus-stay-open toggle are set through the UI. Engine.Reset and a new Start on the same
 * SaveFolder then show that these values come back from the saved prefs. Other tests switch the
 * active device by pressing one of its controls, then read each row's label, the InputManager's
 * aim angle, and how a hint's star is filled and when its text fades.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class ControlsTests : GameTest
{
    /// <summary>
    /// Path prefix of the binding rows. Key, Warned and Row append a row name such as Interact and
    /// read that row's label, warning image or InputCustomizeButton.
    /// </summary>
    const string Rows = "Pause Screen/Settings/Controls/Bindings/Content/";
    static string Key(string row) => Find<TMP_Text>(Rows + row + "/Binding/Text").text;
    static bool Warned(string row) => Find<Image>(Rows + row + "/Binding/Warning").enabled;
    static InputCustomizeButton Row(string row) => Find<InputCustomizeButton>(Rows + row + "/Binding");

    /// <summary>
    /// Names of actions performed while Count is attached to Scenes.PlayerAction. Tests clear it
    /// right before the presses they check, so earlier input is not counted.
    /// </summary>
    readonly List<string> performed = new List<string>();
    void Count(GameObject go, InputAction.CallbackContext ctx) { if (ctx.performed) performed.Add(ctx.action.name); }

    void OpenControls() => Do("press Pause", "click Main Panel/Settings", "set Menu Select 1");
    /// <summary>
    /// Starts a rebind on the row, presses the new control, then waits 0.3 s before anything reads
    /// the row.
    /// </summary>
    void Rebind(string row, string control) => Do($"click {row}/Binding", $"press {control}", "wait 0.3");

    [Fact]
    public void RebindIsShownUsedWarnedAndKeptAfterRestart()
    {
        Start("Main");
        // Detached in the finally block so the handler never stays on the event when an assertion
        // throws. The restarted game below attaches it again.
        Scenes.PlayerAction += Count;
        try
        {
            OpenControls();
            Assert.Equal("E", Key("Interact"));
            // Clicking the binding alone only opens the rebind pop-up naming the action. The next
            // press is what becomes the new key and hides the pop-up.
            string shown = Do("click Interact/Binding");
            Assert.Contains("Rebind Warning/Message\": Interact", shown);
            shown = Do("press <Keyboard>/g", "wait 0.3");
            Assert.Contains("Interact/Binding/Text\": G", shown);
            Assert.Contains("hidden: UI/Pause Menu/Pause Screen/Pop Up Warning", shown);
            Assert.False(Warned("Interact"));
            Assert.Equal(1 - 6 / 22f, Find<ScrollRect>("Controls/Bindings").verticalNormalizedPosition, 3); // Interact in view

            Rebind("Jump", "<Keyboard>/g");
            Assert.True(Warned("Jump") && Warned("Interact"));

            Do("press Pause");
            // Cleared after the menu closes, so only the two key presses below are judged: the old
            // E must no longer perform Interact, and the new G must.
            performed.Clear();
            Do("press <Keyboard>/e");
            Assert.DoesNotContain("Interact", performed);
            Do("press <Keyboard>/g");
            Assert.Contains("Interact", performed);
            // The rebind has to be on disk before the reset, because the second half reads the
            // prefs back from this file.
            Assert.Contains("Rebinds", File.ReadAllText(Path.Combine(SaveFolder, "playerprefs.json")));
        }
        finally { Scenes.PlayerAction -= Count; }

        Engine.Reset();
        Application.persistentDataPath = SaveFolder; // the prefs are read again from disk
        Start("Main");
        Scenes.PlayerAction += Count;
        try
        {
            OpenControls();
            Assert.Equal("G", Key("Interact"));
            Do("press Pause");
            performed.Clear();
            Do("press <Keyboard>/g");
            Assert.Contains("Interact", performed);
            Assert.DoesNotContain("[exception]", Output.ToString());
        }
        finally { Scenes.PlayerAction -= Count; }
    }

    [Fact]
    public void HoldTimeAndMenusStayOpenAreSetFromTheTabAndKeptAfterRestart()
    {
        Start("Main");
        OpenControls();
        Assert.Contains("Hold Time Field/Text\": 0.60", Do("set Controls/Hold Time 0.6"));
        // Typing 0.45 into the field must move the slider as well. The click turns Menus Stay Open
        // off, as the check after the restart shows, and with it off the player's
        // DialogueController has mustHold set.
        Do("set Controls/Hold Time Field 0.45", "click Controls/Menus Stay Open");
        Assert.True(Player().GetComponent<DialogueController>().mustHold);

        Engine.Reset();
        Application.persistentDataPath = SaveFolder;
        Start("Main");
        OpenControls();
        Assert.Equal(0.45f, Find<Slider>("Controls/Hold Time").value, 3);
        Assert.False(Find<Toggle>("Controls/Menus Stay Open").isOn);
    }

    [Fact]
    public void APromptShowsTheNewKeyAsSoonAsItsActionIsRebound()
    {
        Start("Main");
        OpenControls();
        Rebind("Talk", "<Keyboard>/t");
        Assert.Equal("T", Find<TMP_Text>("Clover/Prompt/Bubble/Talk Key/Key").text);
    }

    [Fact]
    public void AimAngleFollowsTheMouseOrTheStickOutsideTheDeadzone()
    {
        Start("Main");
        var m = Find<InputManager>("Input Manager");
        // The angle is 0 for negative y and grows by 90 per quarter turn through negative x,
        // positive y and positive x. The diagonal between the first two therefore gives 45.
        foreach (var (x, y, angle) in new[] { (0f, -0.5f, 0f), (-0.5f, 0f, 90f), (0f, 0.5f, 180f), (0.5f, 0f, 270f), (-0.5f, -0.5f, 45f) })
        {
            Do($"aim {x} {y}", "wait 0.05");
            Assert.False(m.inRadialDeadzone);
            Assert.Equal(angle, m.angle, 1);
        }
        Do("aim 0.05 0.05", "wait 0.05"); // inside the deadzone: the angle is kept
        Assert.True(m.inRadialDeadzone);
        Assert.Equal(45f, m.angle, 1);

        Do("press <Gamepad>/leftStickPress"); // the gamepad is now the device: the stick aims
        Do("aim 0.8 0.8", "wait 0.05");
        // Aim 0.8, 0.8 has length about 1.13, so each part scales to 1/√2 ≈ 0.707. It lies halfway
        // between positive y (180) and positive x (270), giving 225.
        Assert.Equal(0.707f, m.mousePOS.x, 2); // capped at length 1
        Assert.Equal(225f, m.angle, 1);
        Do("aim 0 -1", "wait 0.05");
        Assert.Equal(0f, m.angle, 1);
        Do("aim 0.05 0", "wait 0.05");
        Assert.True(m.inRadialDeadzone);
    }

    [Fact]
    public void DuplicatesAreWarnedOnlyWithinOneActionMap()
    {
        Start("Main");
        OpenControls();
        Rebind("Interact", "<Keyboard>/enter"); // Confirm (UI map) is Enter too
        Assert.False(Warned("Interact"));
        // Interact and Confirm sit in different action maps, so sharing Enter warns neither row.
        Assert.False(Warned("Confirm"));

        Rebind("Interact", "<Keyboard>/x"); // Sit is X
        Assert.True(Warned("Interact") && Warned("Sit"));
        Rebind("Interact", "<Keyboard>/k");
        Assert.False(Warned("Interact"));
    }

    [Fact]
    public void EachSchemeShowsItsOwnBindingWithItsOffsetWithoutDrift()
    {
        Start("Main");
        OpenControls();
        // Labels expected for Interact, Move Up, Menu Up and Previous Menu under each scheme.
        // Pressing any control of a device makes its scheme the current one.
        var expect = new Dictionary<string, string[]>
        {
            ["<Keyboard>/k"] = new[] { "E", "W", "W", "Q" },
            ["<Gamepad>/leftStickPress"] = new[] { "X", "D-Pad/Up", "LS/Up", "LB" },
            ["<Joystick>/button7"] = new[] { "Button 2", "Stick", "Stick", "Button 4" },
        };
        // Two passes over the three schemes check that returning to a scheme gives the same labels
        // again, with no offset added twice.
        for (int round = 0; round < 2; round++)
            foreach (var (control, keys) in expect)
            {
                Do($"press {control}");
                Assert.Equal(keys, new[] { Key("Interact"), Key("Move Up"), Key("Menu Up"), Key("Previous Menu") });
            }
        Assert.Equal(16, Row("Menu Up").bindingIndex); // 2 + joystickOffset 14
        Do("press <Keyboard>/k");
        Assert.Equal("[Mouse Position]", Key("Reply Wheel"));
        Do("press <Gamepad>/leftStickPress");
        Assert.Equal("A", Find<TMPro.TMP_Text>("Clover/Prompt/Bubble/Talk Key/Key").text);
    }

    HintManager Hint => Find<HintManager>("Disabled on Pause/Hint Display");
    float TextAlpha => Hint.hintText.color.a;

    [Fact]
    public void HintShowsAfterItsDelayAndClearsAfterTenSecondsOrOnItsAction()
    {
        Start("Main");
        // With a delay of 1 and no action, the hint is hidden at 0.5 s, fully shown by 1.5 s, and
        // faded out ten seconds later.
        Hint.SetNewHint(1, "Walk with the stick");
        Do("wait 0.5");
        Assert.False(Hint.hintText.gameObject.activeSelf);
        Do("wait 1");
        Assert.True(Hint.hintText.gameObject.activeSelf && TextAlpha >= 1);
        Do("wait 10");
        Assert.True(TextAlpha <= 0);

        // A hint tied to Talk is not cleared by the ten-second timer and still shows after 11 s.
        // Its star is replaced by the keyboard binding of Talk.
        Hint.SetNewHint(0, "Press * to talk", "Talk");
        Do("wait 11");
        Assert.True(TextAlpha >= 1);
        Assert.Equal("Press Left Mouse Button to talk", Hint.hintText.text);
        Do("press Talk", "wait 1");
        Assert.True(TextAlpha <= 0);
    }

    [Fact]
    public void ANewHintIsNotClearedByAnEarlierHintsTimerOrAction()
    {
        Start("Main");
        Hint.SetNewHint(0, "Press * to jump", "Jump");
        Do("wait 1");
        Hint.SetNewHint(0, "A timed hint");
        Do("wait 1", "press Jump", "wait 1");
        Assert.True(TextAlpha >= 1); // the old action no longer clears it

        Do("wait 5");
        // The timed hint was set 7 s earlier (1 + 1 + 5). The wait of 6 below reaches 13 s, past
        // its 10 s clear, yet the new hint must still show.
        Hint.SetNewHint(0, "Press * to talk", "Talk");
        Do("wait 6"); // the timed hint's clear would fall here
        Assert.True(TextAlpha >= 1);
    }

    [Fact]
    public void StarIsTheCurrentSchemesBindingOfTheAction()
    {
        Start("Main");
        var h = Hint;
        h.SetNewHint(0, "Press * to use", "Use");
        Assert.Equal("Press Right Mouse Button to use", h.hintText.text);
        OpenControls();
        Rebind("Talk", "<Keyboard>/t");
        Do("press Pause");
        h.SetNewHint(0, "Press * to talk", "Talk");
        Assert.Equal("Press T to talk", h.hintText.text);
        Do("press <Gamepad>/leftStickPress");
        h.SetNewHint(0, "Press * to pick up", "Pickup");
        Assert.Equal("Press Right Bumper to pick up", h.hintText.text);
        h.SetNewHint(0, "* or *", "Jump");
        // Only the first star is filled; the second stays as typed.
        Assert.Equal("Y or *", h.hintText.text);
        Do("press <Joystick>/button7");
        h.SetNewHint(0, "Press * to jump", "Jump");
        // On the joystick scheme, Jump reads as Unknown Button.
        Assert.Equal("Press Unknown Button to jump", h.hintText.text);
    }
}
