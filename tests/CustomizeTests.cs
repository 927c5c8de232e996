/*
 * Runs the character customiser end to end. Open walks the player to the station and engages it;
 * commands then type names, move colour sliders, set locks between colour cards and click model
 * buttons. The asserts read the sprite renderers and Appearance fields of both the pony and its
 * reflection. Closing with Done saves the character list, and opening again on the same save
 * folder must restore identity, colours, locks and chosen parts into both the pony and the panel's
 * controls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CustomizeTests : GameTest
{
    const string Panel = "UI/Customization/Customize Panel";
    /// <summary>
    /// Tab index holding each part's colour card, passed to "set Tabs" before that card's sliders
    /// are used. Tab 3 carries all four mane-style parts.
    /// </summary>
    static readonly Dictionary<string, int> TabOf = new()
    {
        ["Coat"] = 0, ["Iris"] = 2, ["Mane"] = 3, ["Side Mane"] = 3, ["Beard"] = 3, ["Mustache"] = 3, ["Tail"] = 4, ["Primary Highlight"] = 5, ["Secondary Highlight"] = 5,
    };

    /// <summary>
    /// Both fields are set by Open, so every test calls Open before reading them.
    /// </summary>
    Identity player;
    Appearance look;

    // Starts the main scene and walks the player into the station and engages it.
    string Open()
    {
        Start("Main");
        player = Player();
        look = player.GetComponent<Appearance>();
        return Do("move -1 0 1.5", "press Interact", "wait 0.2");
    }

    /// <summary>
    /// Sprite renderer under the given Appearance's Animator Container/Body, with the path relative
    /// to Body. It is used on the player and on its reflection alike.
    /// </summary>
    SpriteRenderer Part(Appearance a, string path) => a.transform.Find("Animator Container/Body/" + path).GetComponent<SpriteRenderer>();
    static Color Hsv(float h, float s, float v) => Color.HSVToRGB(h, s, v);
    string Card(string part) => Panel + "/Color Cards/" + part + " Color Card";
    void SetColor(string part, float h, float s, float v) => Do($"set {Card(part)}/Hue {h}", $"set {Card(part)}/Saturation {s}", $"set {Card(part)}/Value {v}");
    void Unlock(string part) => Do($"click {Card(part)}/Lock Icon/Unlock");
    /// <summary>
    /// Opens the card's lock menu and picks the card whose colour it should follow.
    /// </summary>
    void Lock(string part, string to) => Do($"click {Card(part)}/Lock", $"click {Card(part)}/Lock Targets/{to}");

    [Fact]
    public void CustomiseCloseAndRestartKeepsTheCharacter()
    {
        string opened = Open();
        // Marks the output so that the exception check after closing only looks at text written
        // from here on.
        Output.WriteLine("> customise");
        Assert.Contains("shown: " + Panel, opened);
        Do("set " + Panel + "/Identity/Name Dusk", "set " + Panel + "/Identity/Last Name Hollow", "click " + Panel + "/Identity/Gender");
        Assert.Equal("Dusk Hollow", player.name);
        Assert.True(player.isMale);

        SetColor("Coat", 0.5f, 0.5f, 1);
        Assert.Equal(Hsv(0.5f, 0.5f, 1), Part(look, "").color);
        Assert.Equal(Hsv(0.5f, 0.5f, 1), Part(look.reflection, "Head").color);

        Do("set Tabs 3");
        // With Mane locked to Coat on tab 3, the coat colour set on tab 0 next shows on the mane
        // too.
        Lock("Mane", "Coat");
        Do("set Tabs 0");
        SetColor("Coat", 0.25f, 0.5f, 0.75f);
        Assert.Equal(Hsv(0.25f, 0.5f, 0.75f), Part(look, "Head/Mane").color);
        Do("set Tabs 3", "click Mane 2");
        Assert.Equal("Sprites/Customization/Strongheart/Mane/Mane 2 - Medium", Part(look.reflection, "Head/Mane").sprite.name);

        string closed = Do("click " + Panel + "/Done");
        Assert.Contains("hidden: " + Panel, closed);
        Assert.Contains("saved: Default Realm/Character List.pon", closed);
        Assert.DoesNotContain("[exception]", Output.ToString().Substring(Output.ToString().IndexOf("> customise")));

        // Restart on the same save folder: the character's record comes back and the open customiser shows it.
        Open();
        Assert.Equal("Dusk", player.characterName);
        Assert.Equal("Hollow", player.lastName);
        Assert.True(player.isMale);
        Assert.Equal(2, look.maneID);
        Assert.Equal(Hsv(0.25f, 0.5f, 0.75f), look.coatColor);
        Assert.Equal(Hsv(0.25f, 0.5f, 0.75f), Part(look, "").color);
        Assert.Equal("Sprites/Customization/Strongheart/Mane/Mane 2 - Medium", Part(look, "Head/Mane").sprite.name);
        Assert.Equal("Dusk", Find<TMPro.TMP_InputField>(Panel + "/Identity/Name").text);
        // The lock is restored as well, so the Mane card still names Coat as its parent.
        Assert.Equal("Coat", Find<TMPro.TMP_Text>(Card("Mane") + "/Lock Label").text);
        Assert.Equal(0.25f, Find<Slider>(Card("Coat") + "/Hue").value, 3);
    }

    [Fact]
    public void EachPartsColourRoundTripsThroughItsSliders()
    {
        Open();
        // These cards start locked down the chain, as the lock test shows. They are unlocked here
        // so that each one takes its own sliders.
        foreach (var p in new[] { "Side Mane", "Beard", "Mustache", "Tail", "Primary Highlight", "Secondary Highlight" }) Unlock(p);
        var parts = new Dictionary<string, System.Func<Color>>
        {
            ["Coat"] = () => Part(look, "Head/Top Ear").color, ["Iris"] = () => Part(look, "Head/Eye/Iris").color,
            ["Mane"] = () => Part(look, "Head/Mane").color, ["Side Mane"] = () => Part(look, "Head/Side Mane").color,
            ["Beard"] = () => Part(look, "Head/Beard").color, ["Mustache"] = () => Part(look, "Head/Mustache").color,
            ["Tail"] = () => Part(look, "Tail").color, ["Primary Highlight"] = () => look.primaryHighlight,
            ["Secondary Highlight"] = () => look.secondaryHighlight,
        };
        // Hue rises by 0.08 before each part, giving 0.18 for Coat, 0.26 for Iris, and so on.
        float h = 0.1f;
        foreach (var (part, color) in parts)
        {
            h += 0.08f;
            Do($"set Tabs {TabOf[part]}");
            SetColor(part, h, 0.6f, 0.8f);
            Assert.Equal(Hsv(h, 0.6f, 0.8f), color());
            // Away and back: the tab reads the colours off the pony and sets the sliders from them.
            Do("set Tabs 1", $"set Tabs {TabOf[part]}");
            Assert.Equal(h, Find<Slider>(Card(part) + "/Hue").value, 3);
            Assert.Equal(0.6f, Find<Slider>(Card(part) + "/Saturation").value, 3);
            Assert.Equal(0.8f, Find<Slider>(Card(part) + "/Value").value, 3);
        }
        Assert.Equal(look.primaryHighlight, Find<GeneralManager>("General Manager").playerHighlight);
        Do("click " + Panel + "/Done");
        // Side Mane is the fourth entry, so its hue is 0.1 + 4 × 0.08 = 0.42. Done keeps that
        // colour in the Appearance field.
        Assert.Equal(Hsv(0.18f + 0.08f * 3, 0.6f, 0.8f), look.sideManeColor);
    }

    [Fact]
    public void LockedCardsFollowTheirParentDownTheChainUntilUnlocked()
    {
        Open();
        Do("set Tabs 3");
        Lock("Mane", "Coat");
        // The lock is stored as a colorLocks entry whose variableData names the parent card.
        Assert.Equal("Coat", look.colorLocks.Find(x => x.variableName == "Mane").variableData);
        // Side Mane, Beard, Mustache, Tail and the primary highlight follow the mane; the secondary highlight the coat.
        SetColor("Coat", 0.6f, 0.4f, 0.9f);
        // Only Mane is locked to Coat; the cards that already follow Mane get the coat colour
        // through it.
        var coat = Hsv(0.6f, 0.4f, 0.9f);
        foreach (var p in new[] { "Head/Mane", "Head/Side Mane", "Head/Beard", "Head/Mustache", "Tail" }) Assert.Equal(coat, Part(look, p).color);
        Assert.Equal(coat, look.primaryHighlight);
        Assert.Equal(coat, look.secondaryHighlight);

        // A lock that would make a ring is refused: the mane already gives its colour to the side mane.
        Do("click " + Card("Mane") + "/Lock", "click " + Card("Mane") + "/Lock Targets/Side Mane");
        // The label still reads Coat, so the refused lock left the old one in place.
        Assert.Equal("Coat", Find<TMPro.TMP_Text>(Card("Mane") + "/Lock Label").text);

        Unlock("Mane");
        Assert.Equal("", look.colorLocks.Find(x => x.variableName == "Mane").variableData);
        Assert.Equal("", Find<TMPro.TMP_Text>(Card("Mane") + "/Lock Label").text);
        // After unlocking, a new coat hue leaves the mane, and the side mane that follows it, at
        // the old colour. The secondary highlight still follows the coat.
        SetColor("Coat", 0.1f, 0.4f, 0.9f);
        Assert.Equal(coat, Part(look, "Head/Mane").color);
        Assert.Equal(coat, Part(look, "Head/Side Mane").color);
        Assert.Equal(Hsv(0.1f, 0.4f, 0.9f), look.secondaryHighlight);

        // Opened again, the saved locks are applied again: unlocking still stops the sharing.
        Do("click " + Panel + "/Done", "press Interact", "wait 0.2");
        // Unlocking Side Mane takes it out of the chain: the beard still takes the mane's new
        // colour, but the side mane does not.
        Unlock("Side Mane");
        SetColor("Mane", 0.3f, 0.4f, 0.9f);
        Assert.Equal(Hsv(0.3f, 0.4f, 0.9f), Part(look, "Head/Beard").color);
        Assert.NotEqual(Hsv(0.3f, 0.4f, 0.9f), Part(look, "Head/Side Mane").color);

        // A saved lock to a card this customiser lacks shows locked, with no parent, and unlocks.
        Do("click " + Panel + "/Done");
        // Written straight into the saved locks while the panel is closed. Horn has no card here,
        // yet the reopened panel must show it and let it be cleared.
        look.colorLocks.Find(x => x.variableName == "Tail").variableData = "Horn";
        Do("press Interact", "wait 0.2");
        Assert.Equal("Horn", Find<TMPro.TMP_Text>(Card("Tail") + "/Lock Label").text);
        Unlock("Tail");
        Assert.Equal("", look.colorLocks.Find(x => x.variableName == "Tail").variableData);
    }

    [Fact]
    public void EachPartsModelButtonChangesThePartAndMarksTheWornItem()
    {
        Open();
        var parts = new (string part, int tab, string sub, string renderer, string path)[]
        {
            ("Chest", 0, "Coat", "Chest Fluff", "Body/Chest/Chest 2"), ("Head", 1, "Head", "Head", "Head/Head 2"),
            ("Lashes", 2, "Eyes", "Head/Eye/Eyelash", "Eyes/Lashes/Lash 2"), ("Mane", 3, "Mane", "Head/Mane", "Mane/Mane 2 - Medium"),
            ("Side Mane", 3, "Side Mane", "Head/Side Mane", "Side Mane/Side Mane 2 - Medium"), ("Beard", 3, "Beard", "Head/Beard", "Beard/Beard 2 - Medium"),
            ("Mustache", 3, "Mustache", "Head/Mustache", "Mustache/Mustache 2 - Medium"), ("Tail", 4, "Tail", "Tail", "Tail/Tail 2 - Medium"),
        };
        foreach (var (part, tab, sub, renderer, path) in parts)
        {
            Do($"set Tabs {tab}");
            // Tab 3 holds four sections behind a dropdown. TabIndex gives the item to pick, for
            // example item 2 for Beard.
            if (tab == 3) Do($"click {Panel}/Section Dropdown", $"click {Panel}/Section Dropdown/Dropdown List/Viewport/Content/Item {TabIndex(tab, sub)}: {sub}");
            string items = $"{Panel}/{TabName(tab)}/{sub}/{part} Items";
            // Each part's list holds items 0 to 2. Item 2 is worn first, so its sprite is checked
            // on the pony and on the reflection.
            Do($"click {items}/Item 2/{part} 2");
            Assert.Equal("Sprites/Customization/Strongheart/" + path, Part(look, renderer).sprite.name);
            Assert.Equal("Sprites/Customization/Strongheart/" + path, Part(look.reflection, renderer).sprite.name);
            // Only the worn item shows its mask graphic.
            Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => Find<Mask>($"{items}/Item {i}/{part} {i}").showMaskGraphic));
            Do($"click {items}/Item 0/{part} 0");
            // Item 0 removes the part, leaving a null sprite. The head is the exception: it has a
            // Head 0 sprite.
            Assert.Equal(part == "Head" ? "Sprites/Customization/Strongheart/Head/Head 0" : null, Part(look, renderer).sprite?.name);
            // Item 2 is chosen again, so every ID is 2 when Done is pressed.
            Do($"click {items}/Item 2/{part} 2");
        }
        Do("set Tabs 5", "click Voice 1");
        Assert.Equal(1, look.voiceID);
        Do("click " + Panel + "/Done");
        Assert.Equal(new[] { 2, 2, 2, 2, 2, 2, 2, 2 }, new[] { look.chestID, look.headID, look.lashesID, look.maneID, look.sideManeID, look.beardID, look.mustacheID, look.tailID });
    }

    /// <summary>
    /// Panel child names of tabs 0 to 5, indexed by tab number.
    /// </summary>
    static string TabName(int tab) => new[] { "Body", "Head", "Face", "Mane", "Tail", "Traits" }[tab];
    /// <summary>
    /// Dropdown item index of a section on tab 3; for example, Side Mane gives 1. Other tabs use 0.
    /// </summary>
    static int TabIndex(int tab, string sub) => tab == 3 ? new[] { "Mane", "Side Mane", "Beard", "Mustache" }.ToList().IndexOf(sub) : 0;

    [Fact]
    public void NameRulesEmptyNameAndGender()
    {
        Open();
        var icon = Find<Image>(Panel + "/Identity/Gender");
        Assert.Equal("Sprites/UI/Female", icon.sprite?.name);
        // An empty first name falls back to Wanderer, which then joins the last name in the full
        // name.
        Do("set " + Panel + "/Identity/Last Name Hollow", "set " + Panel + "/Identity/Name \"\"");
        Assert.Equal("Wanderer", player.characterName);
        Assert.Equal("Wanderer Hollow", player.name);
        // With both names empty, the full name is just Wanderer.
        Do("set " + Panel + "/Identity/Last Name \"\"");
        Assert.Equal("Wanderer", player.name);
        Do("click " + Panel + "/Identity/Gender");
        Assert.True(player.isMale);
        Assert.Equal("Sprites/UI/Male", icon.sprite.name);
        Do("click " + Panel + "/Identity/Gender");
        Assert.False(player.isMale);
        Assert.Equal("Sprites/UI/Female", icon.sprite.name);
    }

    [Fact]
    public void RandomNamesComeFromTheListsAndAreCompoundAsOftenAsTheChance()
    {
        Open();
        var random = Find<RandomName>(Panel + "/Identity");
        // A compound joins a capitalised noun to a lowercase one, such as Moonsong, and is its own
        // alternative in both patterns.
        const string noun = "(Star|Song|Moon|Willow|Cloud|Breeze)", compound = "(Star|Moon|Cloud)(song|moon|breeze)";
        var full = new Regex($"^(Bright|Gentle|Swift|Quiet|Cloudy|Breezy) ({noun}|{compound})$");
        var single = new Regex($"^({noun}|{compound})$");
        int singles = 0, compounds = 0;
        for (int i = 0; i < 400; i++)
        {
            Do("click " + Panel + "/Identity/Random Name");
            // An empty last name marks a single name; only these are checked for a compound noun.
            if (player.lastName == "")
            {
                Assert.Matches(single, player.characterName);
                singles++;
                if (Regex.IsMatch(player.characterName, $"^{compound}$")) compounds++;
            }
            else Assert.Matches(full, player.name);
        }
        // Of 400 clicks, 140 to 260 must give single names, that is 35 % to 65 %.
        Assert.InRange(singles, 140, 260);
        // The compound share of single names must be within 0.12 of compoundNounChance as a
        // fraction. With a chance of 30, it must lie between 0.18 and 0.42.
        Assert.InRange(compounds / (float)singles, random.compoundNounChance / 100f - 0.12f, random.compoundNounChance / 100f + 0.12f);
    }
}
