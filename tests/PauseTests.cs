/*
 * Exercises the pause menu through input and UI commands. It checks the effects on the input map,
 * the depth-of-field blur, the mixer snapshot, dialogue speeds, highlight colour, screen mode,
 * vsync and volumes. Restart resets the engine, display and vsync state to fixed values and points
 * the persistent data path at SaveFolder before starting again, so anything that survives must
 * have been read back from what was saved. The helpers look objects up on every call, so they
 * follow the scene after a restart. Reset tests check both the category-limited reset and the full
 * reset, including which other keys survive.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class PauseTests : GameTest
{
    static PauseMenu Menu => Find<PauseMenu>("Pause Menu");
    static GeneralManager General => Find<GeneralManager>("General Manager");
    static bool Shown(string path) => Host.Find(path).activeInHierarchy;
    /// <summary>
    /// Reads the exposed mixer parameter named by channel; GetFloat's bool result is not checked.
    /// </summary>
    static float Db(string channel) { Find<MixerManager>("Mixer Manager").mixer.GetFloat(channel, out float db); return db; }
    // Only the scripts the pause menu goes through are looked at; other features have tests of their own.
    void NoPauseErrors() => Assert.DoesNotMatch(@"\[exception\].*(Pause|PMSettings|PopUp|ResetToDefaults|GeneralManager|Highlights|DropdownLink|MenuSelect|Mixer|AudioChannel|MusicToogle|Visuals)", Output.ToString());
    /// <summary>
    /// Returns the dialogue speeds of the player and of Clover, in that order.
    /// </summary>
    static float[] Speeds => new[] { "Player", "Clover" }.Select(n => Find<DialogueHandler>(n).dialogueSpeed).ToArray();

    void Restart()
    {
        Engine.Reset();
        // Fixed starting values are set before Start, so any different value read afterwards must
        // come from the saved settings.
        Screen.SetResolution(1920, 1080, true);
        QualitySettings.vSyncCount = 1;
        Application.persistentDataPath = SaveFolder; // read the settings back from disk
        Start();
    }

    [Fact]
    public void PauseChangeSettingsUnpauseAndRestart()
    {
        Start();
        Do("press Pause");
        Assert.True(Menu.isPaused);
        Assert.Equal("UI", Find<PlayerInput>("Player").currentActionMap.name);
        Assert.True(Shown("Pause Screen/Main Panel"));
        Assert.False(Shown("Disabled on Pause"));
        // The blur component is kept so it can be checked again after unpausing.
        Menu.post.profile.TryGet(out DepthOfField blur);
        Assert.True(blur.active);
        Assert.Equal("Low Pass", Menu.audioMixer.currentSnapshot.name);
        // While paused, move input has no effect: x stays at 0.
        Do("move 1 0 1");
        Assert.Equal(0, Find<Transform>("Player").position.x, 2);

        // Menu Select switches the settings category: 2 shows the resolution and 3 the volumes,
        // and at 3 the reset button's label reads Default Audio.
        string shown = Do("click Main Panel/Settings", "set Text Speed 3", "click Instant Text",
            "click Section", "click Item 1: Highlights", "click Highlight", "click Item 2: 4CB2FF",
            "set Menu Select 2", "set Resolution 1600_x_900", "set Menu Select 3", "set Master Volume 0.5");
        Assert.Contains("shown: UI/Pause Menu/Pause Screen/Settings/General/Highlights", shown);
        Assert.Contains("\"UI/Pause Menu/Pause Screen/Settings/Reset Defaults/Label\": Default Audio", shown);
        // The first Cancel steps back to the main panel; the second unpauses.
        Do("press Cancel");
        Assert.True(Shown("Pause Screen/Main Panel"));
        Assert.True(Menu.isPaused);
        Do("press Cancel");
        Assert.False(Menu.isPaused);
        Assert.Equal("Player", Find<PlayerInput>("Player").currentActionMap.name);
        Assert.False(blur.active);
        Assert.Equal("Default", Menu.audioMixer.currentSnapshot.name);
        Assert.Equal(new[] { 0f, 0f }, Speeds); // instant text
        Assert.Equal(General.allHighlights[1], General.highlightColor);
        Assert.Equal(1600, Screen.width);
        // A master slider of 0.5 reads as -6 dB to one decimal, consistent with 20·log10(0.5) ≈
        // -6.02.
        Assert.Equal(-6f, Db("Master"), 1);

        // Instant Text is turned off again, so the slider's value of 3 gives a non-zero speed.
        Do("press Pause", "click Main Panel/Settings", "click Section", "click Item 0: Dialogue", "click Instant Text", "press Pause");
        Assert.Equal(new[] { 7f, 7f }, Speeds); // speed 3: a wait of 10 - 3 per letter
        Do("move 1 0 1");
        Assert.True(Find<Transform>("Player").position.x > 1);

        // After the restart, the slider, toggle, highlight, resolution and volume must all come
        // from the save.
        Restart();
        Assert.Equal(3, Find<Slider>("Text Speed").value);
        Assert.False(Find<Toggle>("Instant Text").isOn);
        Assert.Equal(new[] { 7f, 7f }, Speeds);
        Assert.Equal(General.allHighlights[1], General.highlightColor);
        Assert.Equal(1600, Screen.width);
        Assert.Equal(-6f, Db("Master"), 1);
        Do("press Pause", "click Main Panel/Settings", "click Section", "click Item 1: Highlights", "set Menu Select 2");
        // Dropdown value 2 is the "Item 2" clicked earlier, which maps to allHighlights[1].
        Assert.Equal(2, Find<TMP_Dropdown>("Highlight").value);
        Assert.Equal("1600 x 900", Find<TMP_Dropdown>("Resolution").captionText.text);
        Assert.Equal(0.5f, Find<Slider>("Master Volume").value, 3);
        NoPauseErrors();
    }

    [Fact]
    public void EachOtherSettingIsSavedAndRestored()
    {
        Start();
        // With no choice saved, the display runs at the mode the dropdown shows: the highest.
        Assert.Equal(Screen.resolutions.Last().width, Screen.width);
        // The text speed field writes straight to GeneralManager and to each dialogue handler.
        Do("press Pause", "click Main Panel/Settings", "click Skip Player Responses", "set Text Speed Field 5");
        Assert.Equal(5, General.dialogueSpeed);
        Assert.Equal(new[] { 5f, 5f }, Speeds);
        // Entering 12 is clamped to 9, and the field is rewritten to show 9.
        Do("set Text Speed Field 12");
        Assert.Equal("9", Find<TMP_InputField>("Text Speed Field").text);
        string typed = Do("set Text Speed Field abc"); // no number: the speed stays and shows again
        Assert.DoesNotContain("[exception]", typed);
        Assert.Equal(9, General.dialogueSpeed);
        Assert.Equal("9", Find<TMP_InputField>("Text Speed Field").text);
        // Fullscreen and VSync sit in category 2; the final Pause press unpauses.
        Do("click Instant Text", "set Menu Select 2", "click Fullscreen", "click VSync", "press Pause");
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, QualitySettings.vSyncCount);

        // A character who arrives later is handed the instant text too.
        Engine.BeginDeferred();
        Scenes.Pony("Newcomer", Identity.PlayerStatuses.NPC, 12, 0);
        Engine.EndDeferred();
        // The short wait lets the newcomer's settings be applied before its speed is read.
        Do("wait 0.1");
        Assert.Equal(0f, Find<DialogueHandler>("Newcomer").dialogueSpeed);

        // Toggling music mutes the Music source.
        Do("press ToggleMusic");
        Assert.True(Find<AudioSource>("Music").mute);

        Restart();
        Assert.True(Find<Toggle>("Skip Player Responses").isOn);
        // The toggle is stored in PlayerPrefs as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Skip Player Responses"));
        Assert.Equal(9, Find<Slider>("Text Speed").value);
        Assert.True(Find<Toggle>("Instant Text").isOn);
        // Instant text restored from the save gives both speeds as 0.
        Assert.Equal(new[] { 0f, 0f }, Speeds);
        Assert.False(Find<Toggle>("Fullscreen").isOn);
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, QualitySettings.vSyncCount);
    }

    // A reset outside the Controls tab refreshes the hidden tab's rebind rows too.
    [Fact]
    public void ResetOneCategory()
    {
        Start();
        // Settings are changed in three categories, and the reset is made with category 3 showing,
        // so only audio is reset.
        Do("press Pause", "click Main Panel/Settings", "set Text Speed 2", "click Instant Text", "click Section", "click Item 1: Highlights", "set Highlight 3",
           "set Menu Select 2", "click Fullscreen", "set Menu Select 3", "set Music Volume 0.25");
        string warned = Do("click Reset Defaults");
        Assert.Contains("You are about to reset all Audio settings back to their original values.", warned);
        Assert.True(Shown("Pop Up Warning/Reset Warning"));
        Do("click Reset Warning/Confirm");
        Assert.False(Shown("Pop Up Warning"));
        // Music goes back to 1 on the slider and 0 dB on the mixer.
        Assert.Equal(1f, Find<Slider>("Music Volume").value);
        Assert.Equal(0f, Db("Music"), 2);
        Assert.Equal(2, General.dialogueSpeed); // other categories keep theirs
        Assert.False(Screen.fullScreen);

        // Resetting category 0 brings text speed back to 8, which gives the speeds of 2 checked
        // next, turns instant text off and restores the player highlight. Fullscreen stays off
        // because the display category was not reset.
        Do("set Menu Select 0", "click Reset Defaults", "click Reset Warning/Confirm");
        Assert.Equal(8, Find<Slider>("Text Speed").value);
        Assert.False(Find<Toggle>("Instant Text").isOn);
        Assert.Equal(new[] { 2f, 2f }, Speeds);
        Assert.Equal(General.playerHighlight, General.highlightColor);
        Assert.Equal(0, Find<TMP_Dropdown>("Highlight").value); // the dropdown and the outlines follow
        // "show Highlight" reports the highlight's current colour, which must be the player
        // highlight again.
        Assert.Contains($"colour {General.playerHighlight}", Do("show Highlight"));
        Assert.Equal(General.playerHighlight, General.outlineMaterials[0].color);
        Assert.False(Screen.fullScreen);
        NoPauseErrors();
    }

    [Fact]
    public void ResetAllBringsBackEveryDefaultAndClearsOtherKeys()
    {
        Start();
        Do("press Pause", "click Main Panel/Settings", "set Text Speed 2", "click Instant Text", "set Highlight 3",
           "set Menu Select 2", "click Fullscreen", "set Menu Select 3", "set Music Volume 0.25", "set Menu Select 1");
        PlayerPrefs.SetInt("PleaseDon'tModifyThisThanksYou", 40); // the minigame's candy record
        Do("click Reset All");
        Assert.True(Shown("Pop Up Warning/Reset All Warning"));
        // Reset Defaults is disabled while the Reset All warning shows and enabled again after
        // Confirm.
        Assert.False(Find<Button>("Reset Defaults").enabled);
        Do("click Reset All Warning/Confirm");
        Assert.False(Shown("Pop Up Warning"));
        Assert.True(Find<Button>("Reset Defaults").enabled);
        Assert.Equal(8, Find<Slider>("Text Speed").value);
        Assert.False(Find<Toggle>("Instant Text").isOn);
        Assert.Equal(new[] { 2f, 2f }, Speeds);
        Assert.Equal(General.playerHighlight, General.highlightColor);
        Assert.Equal(1f, Find<Slider>("Music Volume").value);
        Assert.Equal(0f, Db("Music"), 2);
        // Unlike the category reset, Reset All turns fullscreen back on.
        Assert.True(Screen.fullScreen);
        Assert.True(Find<Toggle>("Fullscreen").isOn);
        Assert.False(PlayerPrefs.HasKey("PleaseDon'tModifyThisThanksYou")); // reset all clears every key
        NoPauseErrors();
    }

    [Fact]
    public void CancelAndPauseStepBackOneLevel()
    {
        Start();
        Do("press Pause", "click Main Panel/Settings", "click Reset Defaults");
        Assert.True(Shown("Pop Up Warning"));
        Assert.False(Find<Button>("Settings/Back").enabled); // the menu is locked behind the pop-up
        Assert.False(Find<Slider>("Menu Select").enabled);
        Do("press Pause"); // closes the pop-up, stays paused
        Assert.False(Shown("Pop Up Warning"));
        Assert.True(Menu.isPaused);
        Assert.True(Shown("Settings/General"));
        Assert.True(Find<Button>("Settings/Back").enabled);

        Do("click Reset Defaults", "press Cancel"); // the pop-up and the settings close together
        Assert.False(Shown("Pop Up Warning"));
        Assert.True(Shown("Pause Screen/Main Panel"));
        // The Back button also returns to the main panel.
        Do("click Main Panel/Settings", "click Settings/Back");
        Assert.True(Shown("Pause Screen/Main Panel"));
        Do("click Main Panel/Settings", "press Pause"); // unpausing from the settings hides them
        Assert.False(Menu.isPaused);
        Assert.False(Shown("Pause Screen/Settings"));
        // Cancel while unpaused does not open the menu.
        Do("press Cancel");
        Assert.False(Menu.isPaused);
    }

    [Fact]
    public void PauseIsBlockedWhileTheCreditsRollOverTheMainScene()
    {
        // The game starts from Loader, and the loop waits up to 40 × 0.25 = 10 s for the pause
        // menu to exist.
        Start("Loader");
        for (int i = 0; i < 40 && Host.Find("Pause Menu") == null; i++) Do("wait 0.25");
        Assert.True(Menu.introPreventingPause);
        // While the intro flag is set, Pause neither pauses nor shows the screen.
        Do("press Pause");
        Assert.False(Menu.isPaused);
        Assert.False(Shown("Pause Screen"));
        for (int i = 0; i < 40 && Menu.introPreventingPause; i++) Do("wait 0.25"); // the credits end
        Do("press Pause");
        Assert.True(Menu.isPaused);
    }
}
