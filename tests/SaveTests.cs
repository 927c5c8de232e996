/*
 * Checks that what the game saves comes back on the next start. Each test calls Start, acts
 * through scene components or on the save files directly, then calls Start again so a fresh run
 * must read the realm's files. RealmFolder is where those files live, and Output gathers the log
 * the tests search for saved and deleted lines, warnings and exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// Scenes.Realm names the realm the tests start in, so moving this folder away leaves that
    /// realm with no files at all.
    /// </summary>
    string RealmFolder => Path.Combine(SaveFolder, Scenes.Realm);

    // Only the scripts the saves go through are looked at; other features have tests of their own.
    void NoSaveErrors() => Assert.DoesNotMatch(@"\[exception\].*(Save|CharacterList|SceneInitializer|Object(List|State)|Relationship|Realm)", Output.ToString());

    // One record per character in the scene: a loaded one whose UID came back is not filed twice.
    static int InScene => Find<SceneInitializer>("Scene Initializer").charactersAlreadyInScene.Count;

    // What the customiser does when it closes: the player's new name and looks are filed and saved.
    static void RenamePlayer(string name, Color mane)
    {
        var player = Find<Identity>("Player");
        var looks = player.GetComponent<Appearance>();
        player.characterName = name;
        looks.maneColor = mane;
        looks.maneID = 3;
        var list = Find<CharacterList>("Character List");
        // The Identity is filed into the list before SaveList runs, so the save that follows
        // carries the new name and looks.
        list.FileCharacterData(player);
        list.SaveList();
    }

    // A quest goal that starts enables its props, and their state is saved.
    static void StartGoalWithBasket() =>
        Find<QuestLog>("Player").InitializeGoal(new Quest { questName = "Picnic" }, new QuestGoal { props = new[] { Host.Find("Picnic Basket").transform } });

    /// <summary>
    /// Changes the name and looks, a relationship and a quest prop's state in one run, then
    /// restarts and checks that each of them and both UIDs were read back.
    /// </summary>
    [Fact]
    public void WhatIsSavedIsBackAfterARestart()
    {
        Start();
        Do("wait 1.5");
        // The basket starts hidden, so seeing it active after the restart can only come from the
        // saved object state.
        Assert.False(Host.Find("Picnic Basket").activeSelf);
        RenamePlayer("Sunny", new Color(0.2f, 0.4f, 0.6f));
        var manager = Find<RelationshipManager>("Relationship Manager");
        Identity player = Find<Identity>("Player"), clover = Find<Identity>("Clover");
        // The UIDs are kept as strings, since the Identity objects are replaced when the scene
        // starts again.
        string playerUID = player.UID, cloverUID = clover.UID;
        var relation = manager.GetRelationship(player, clover);
        relation.relationshipMeter += 5;
        // UpdateRelationship lets the manager settle the tier for the raised meter, and both are
        // copied as plain numbers for use after the restart.
        manager.UpdateRelationship(relation, player);
        int tier = (int)relation.relationshipTier, meter = relation.relationshipMeter;
        StartGoalWithBasket();
        string saved = Do("wait 0.1");
        Assert.Contains("saved: Default Realm/Object State List.pon", saved);
        Assert.Contains("saved: Default Realm/Relationship List.pon", saved);

        Start();
        Do("wait 1.5");
        player = Player();
        clover = Find<Identity>("Clover");
        var looks = player.GetComponent<Appearance>();
        Assert.Equal("Sunny", player.characterName);
        Assert.Equal(3, looks.maneID);
        Assert.Equal(0.4f, looks.maneColor.g, 3);
        Assert.Equal(playerUID, player.UID);
        Assert.Equal(cloverUID, clover.UID);
        Assert.Equal(InScene, Find<CharacterList>("Character List").characterList.Count);
        // Only the A->B side is checked here: DialogueTests checks B->A after a load.
        relation = Find<RelationshipManager>("Relationship Manager").GetRelationship(player, clover);
        Assert.Equal(tier, (int)relation.relationshipTier);
        Assert.Equal(meter, relation.relationshipMeter);
        Assert.True(Host.Find("Picnic Basket").activeSelf);
        NoSaveErrors();
    }

    /// <summary>
    /// Files a changed player and a started goal, then moves the realm folder aside so the next
    /// start finds no saves and falls back to what the scene holds.
    /// </summary>
    [Fact]
    public void ARealmWithNoSavesStartsWithTheScenesOwnValues()
    {
        Start();
        var scene = Find<Appearance>("Player");
        (string, int, Color) own = (Find<Identity>("Player").characterName, scene.maneID, scene.maneColor);
        RenamePlayer("Sunny", Color.black);
        StartGoalWithBasket();
        // Another realm's saves are not this realm's.
        Directory.Move(RealmFolder, Path.Combine(SaveFolder, "Old Realm"));

        Start();
        Do("wait 1.5");
        var player = Find<Identity>("Player");
        var looks = player.GetComponent<Appearance>();
        Assert.Equal(own, (player.characterName, looks.maneID, looks.maneColor));
        // The start ran to its end: each pair has a fresh relation.
        var relation = Find<RelationshipManager>("Relationship Manager").GetRelationship(player, Find<Identity>("Clover"));
        Assert.Equal((0, Relation.relationshipTiers.Stranger), (relation.relationshipMeter, relation.relationshipTier));
        Assert.False(Host.Find("Picnic Basket").activeSelf);
        // After the fresh start the folder holds only a character list, because the object state
        // file left with the moved folder and was not written again.
        Assert.Equal(new[] { "Character List.pon" }, Directory.GetFiles(RealmFolder).Select(Path.GetFileName));
        NoSaveErrors();
    }

    /// <summary>
    /// Writes a character list by hand, with one record stamped 0.05 and one stamped 0.2, then
    /// starts and checks which upgrade steps touched each record. Reading the file back shows that
    /// the load saved every record again under the 0.3 stamp.
    /// </summary>
    [Fact]
    public void AnOldSaveIsUpgradedAndStampedWhenSavedAgain()
    {
        // The null last name and black side mane are the fields the upgrade replaces, so their new
        // values show that it ran.
        var old = new CharacterData { charName = "Sunny", UID = "oldplayr", playerStatus = CharacterData.PlayerStatuses.ActivePlayer, versionStamp = 0.05f, lastName = null, sideManeColor = new[] { 0f, 0f, 0f } };
        var newer = new CharacterData { charName = "Clover", lastName = "Meadow", UID = "oldclovr", versionStamp = 0.2f, sideManeColor = new[] { 0f, 0f, 0f }, mustacheColor = new[] { 0f, 0f, 0f } };
        SaveSystem.SaveCharacterList(new CharacterListData { realmName = Scenes.Realm, characterList = { old, newer } });

        Start();
        Identity player = Player(), clover = Find<Identity>("Clover Meadow");
        var looks = player.GetComponent<Appearance>();
        Assert.Equal(("Sunny", "", "oldplayr"), (player.characterName, player.lastName, player.UID));
        Assert.Equal(1f, looks.sideManeColor.r);
        Assert.Equal(0.356f, looks.primaryHighlight.g, 3);
        Assert.Equal("Coat", looks.colorLocks.Single(l => l.variableName == "Secondary Highlight").variableData);
        Assert.Equal(9, looks.colorLocks.Count);
        // From 0.2 only the later upgrade runs: the last name and side mane stay as saved.
        var cloverLooks = clover.GetComponent<Appearance>();
        Assert.Equal(("Meadow", "oldclovr"), (clover.lastName, clover.UID));
        Assert.Equal(0f, cloverLooks.sideManeColor.r);
        // The mustache colour was saved black yet reads 1, so the later upgrade did run on this
        // record.
        Assert.Equal(1f, cloverLooks.mustacheColor.r);

        var resaved = SaveSystem.LoadCharacterList(Scenes.Realm).characterList;
        Assert.Equal(InScene, resaved.Count);
        Assert.All(resaved, c => Assert.Equal(0.3f, c.versionStamp));
    }

    // A type that is no save record, which tells when a load has built it.
    [Serializable]
    public class NotASave { public static bool built; [OnDeserialized] void Built(StreamingContext _) => built = true; }

    /// <summary>
    /// Plants a BinaryFormatter file holding NotASave where the character list belongs. The flag
    /// set by its OnDeserialized callback stays false only if the load refuses the type before
    /// building an object, and the refusal must appear as a logged SerializationException.
    /// </summary>
    [Fact]
    public void ASaveFileHoldingAnotherTypeIsRefusedBeforeItIsBuilt()
    {
        Directory.CreateDirectory(RealmFolder);
        using (var file = File.Create(Path.Combine(RealmFolder, "Character List.pon")))
            new BinaryFormatter().Serialize(file, new NotASave());

        Start();
        Assert.False(NotASave.built);
        Assert.Contains("[exception] SerializationException: A save file may not hold SaveTests+NotASave", Output.ToString());
    }

    [Fact]
    public void ASecondRealmDoesNotReplaceTheFirst()
    {
        Start();
        var second = new GameObject("Realm (2)");
        // The GameObject is inactive while the component is added, so the Realm's Awake waits
        // until activation, when realmName is already set.
        second.SetActive(false);
        second.AddComponent<Realm>().realmName = "Other Realm";
        second.SetActive(true);
        Do("wait 0.1");

        Assert.Equal(Scenes.Realm, Realm.instance.realmName);
        // The second Realm component is gone but its GameObject survives; Assert.True(second) uses
        // Unity's bool conversion, which is false for a destroyed object.
        Assert.Null(second.GetComponent<Realm>());
        Assert.True(second);
        RenamePlayer("Sunny", Color.black);
        Assert.False(Directory.Exists(Path.Combine(SaveFolder, "Other Realm")));
        Assert.Equal("Sunny", SaveSystem.LoadCharacterList(Scenes.Realm).characterList[0].charName);
    }

    /// <summary>
    /// Resets through the pause menu. Scene 0 must load and the realm's files must go, and after
    /// the loader and credits, Main starts from its own values with only a new character list.
    /// </summary>
    [Fact]
    public void FactoryResetDeletesTheRealmsFilesAndStartsSceneZero()
    {
        Start();
        RenamePlayer("Sunny", Color.black);
        StartGoalWithBasket();
        Do("wait 0.1");

        string reset = Do("press Pause", "click Main Panel/Settings", "click Factory Reset");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("[log] You have deleted all data assosiated with the realm", reset);
        Assert.Contains("deleted: Default Realm/Object State List.pon", reset);
        Do("wait 9"); // the loading screen and the credits, then the main scene
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // Player is the scene's own name, so the renamed save did not survive.
        Assert.Equal("Player", Find<Identity>("Player").characterName);
        Assert.False(Host.Find("Picnic Basket").activeSelf);
        Assert.Equal(new[] { "Character List.pon" }, Directory.GetFiles(RealmFolder).Select(Path.GetFileName));

        // Deleting what a realm does not have warns, naming that realm.
        SaveSystem.DeleteData("Old Realm", "Delete All");
        Assert.Contains("[warning] You are attempting to delete data in realm Old Realm,", Output.ToString());
    }
}
