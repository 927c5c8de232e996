// The main scene's part for quests: Bramble, who gives "The Lost Lantern" when talked to, and its two goals:
// find the lantern by the old shed (hidden until the quest starts, ObjectState) and hang it on the lamp post.
// Each objective is an interaction spot; the quest code flags it (QuestFlag) when its goal becomes active.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using M = DialogueCommand.methods;

public static partial class Scenes
{
    public const string LanternQuest = "The Lost Lantern";

    static partial void MainQuests(GameObject player, GameObject npc)
    {
        var giver = Pony("Bramble", Identity.PlayerStatuses.NPC, 0, 6);
        var init = Object.FindObjectOfType<SceneInitializer>();
        init.charactersAlreadyInScene.Add(giver.transform);
        // When idle (no quest of hers in progress) she lies in the meadow instead of standing at her start.
        var meadow = Obj("Bramble's Meadow", null, -1, 7.5f).transform;
        giver.GetComponent<InvisibleBehaviour>().favoriteSpots[0] = new InvisBehavFavoriteSpot { spotLocation = meadow, stance = InvisBehavFavoriteSpot.stances.lyingDown };

        var interact = player.GetComponent<PlayerInput>().actions["Player/Interact"];
        var ui = GameObject.Find("UI").transform.Find("Disabled on Pause");
        var lantern = QuestSpot("Lantern", Obj("Old Shed", null, -5, 6).transform, ui, interact, "You pick up the lantern.");
        Add<ObjectState>(lantern.gameObject, o => o.isEnabled = false);
        var post = QuestSpot("Lamp Post", Obj("Path", null, 5, 6).transform, ui, interact, "You hang the lantern on the post. It glows.");

        giver.GetComponent<QuestLog>().readyToGive = new List<Quest> { new Quest
        {
            questName = LanternQuest, behaviourBlock = Quest.behaviourBlockers.blockIfInProgress, optionalGoals = new List<QuestGoal>(),
            primaryGoals = new List<QuestGoal>
            {
                new QuestGoal { goalName = "Find the lantern", important = true, props = new[] { lantern }, objective = lantern },
                new QuestGoal { goalName = "Light the lamp post", important = true, props = new Transform[0], objective = post },
            }
        } };

        // Greeting: pick the quest's act, then let checkOnQuests switch to a goal's DONE/HELP scene or the Finale.
        Talker(giver,
            greetings: new[] { Say("Oh, hello there!", "Greeting", 0, false, Cmd(M.changeScene, LanternQuest + "/Offer", true), Cmd(M.checkOnQuests, "", true), Cmd(M.lockControls, "")) },
            goodbyes: new[] { Say("Bye now!", "Goodbye", end: true) },
            interruptions: new[] { Say("Oh! Off you go, then.", "Interruption"), Say("Where was I?", "Resume") },
            acts: MakeAct(LanternQuest,
                MakeScene("Offer", Say("I dropped my lantern somewhere by the old shed, and now the path is dark."),
                                   Say("Could you find it and hang it on the lamp post?", end: true, commands: Cmd(M.beginQuest, LanternQuest))),
                MakeScene("Find the lantern HELP", Say("It must be by the old shed, over to the west.", end: true)),
                MakeScene("Find the lantern DONE", Say("You found it! Now hang it on the lamp post to the east.", end: true, commands: Cmd(M.updateQuest, LanternQuest + "/Discussed"))),
                MakeScene("Light the lamp post HELP", Say("The lamp post is east along the path.", end: true)),
                MakeScene("Finale", Say("The path is lit again! Thank you, [name].", commands: Cmd(M.updateQuest, LanternQuest + "/Discussed")),
                                    Say("Next I'd like a hand with the bell tower... once I've planned it.", end: true, commands: Cmd(M.beginQuest, "The Bell Tower")))));
    }

    /// <summary>An interaction spot: trigger, prompt with the Interact key, and a panel whose Done button lets go.</summary>
    static Transform QuestSpot(string name, Transform parent, Transform ui, InputAction interact, string text)
    {
        var go = Obj(name, parent);
        go.tag = "Interact Trigger";
        Add<SpriteRenderer>(go);
        Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.size = new Vector2(1.5f, 1.5f); });
        var prompt = Obj("Prompt", go.transform, 0, 1);
        var promptAnim = Add<Animator>(prompt);
        var icon = Add<FlexibleIconPrompt>(UIObj("Button Icon", prompt.transform), f => f.actionReference = InputActionReference.Create(interact));
        icon.gameObject.SetActive(false);
        Label("Key", icon.transform);
        Clip(promptAnim, "Button Reveal", on => { if (on) icon.gameObject.SetActive(true); });
        Clip(promptAnim, "Button Hide", on => { if (on) icon.gameObject.SetActive(false); });
        var panel = UIObj(name, ui);
        var page = UIObj("Page", panel.transform);
        page.SetActive(false);
        Clip(Add<Animator>(panel), "Active", on => page.SetActive(on));
        Label("Text", page.transform, text);
        var trigger = Add<InteractTrigger>(go, t =>
        {
            t.interactPrompt = prompt.transform; t.flexIcon = icon; t.interactUI = panel; t.willLockCamera = true; t.camPOI = go.transform;
            t.lockRadius = 0.3f; t.positioningSpeed = 1;
        });
        Button("Done", page.transform, "Done", trigger.ForceDisengage);
        return go.transform;
    }
}
