/*
 * Drives the player through scripted commands and checks the effects: positions, animator
 * parameters, component fields and the "shown:"/"hidden:" lines that Do returns. The commands are
 * "move", "press", "wait" and "click". Moved measures only the player's x displacement over a
 * batch of commands, so speed checks compare ratios between runs rather than absolute speeds.
 * Fired records animator parameters as they are turned on, so a test can assert that an animation
 * was requested without reading the animator back. Each test calls Start first, and calling it
 * again reloads the scene so later steps begin from fresh positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    /// <summary>
    /// The player is looked up on every read, so P follows the new scene after a second Start.
    /// </summary>
    Transform P => Host.Find("Player").transform;

    /// <summary>Parameters turned on (triggers set, bools made true) from now on.</summary>
    static List<string> Fired()
    {
        var fired = new List<string>();
        // Nothing here removes the handler, so the list keeps growing for as long as the event
        // fires. Entries take the form "objectName:parameter", and only values that are boxed true
        // are recorded: false bools and non-bool values are ignored.
        Animator.ParameterChanged += (a, n, v) => { if (v is true) fired.Add(a.name + ":" + n); };
        return fired;
    }

    /// <summary>
    /// Vertical motion is ignored, so a "move 0 1 ..." batch reads as 0. For example, starting at x
    /// = 2 and ending at 5.5 returns 3.5.
    /// </summary>
    float Moved(params string[] commands)
    {
        float x = P.position.x;
        Do(commands);
        return P.position.x - x;
    }

    [Fact]
    public void WalkingToTheBoardAndEngagingIt()
    {
        Start();
        var interact = Find<InteractController>("Player");
        // Away from any interaction spot, Interact produces no output and does not engage.
        Assert.Equal("", Do("press Interact"));
        Assert.False(interact.engaged);

        // The diagonal and downward walk ends in the notice board's trigger. The "\n" in the first
        // check pins that "shown:" line to end exactly at Bubble, not at one of its children.
        string walked = Do("move -1 -1 0.8", "move 0 -1 0.3");
        Assert.Contains("shown: Notice Board/Prompt/Bubble\n", walked);
        Assert.Contains("shown: Notice Board/Prompt/Bubble/Button Icon", walked);
        Assert.Equal("E", Host.Find("Notice Board/Prompt/Bubble/Button Icon/Key").GetComponent<TMPro.TMP_Text>().text);

        // Engaging hands input to the UI map and locks movement under the player's own UID. The
        // "move 1 0 1" afterwards checks that the player is held at the spot it walked to.
        string engaged = Do("press Interact", "move 1 0 1");
        Assert.Contains("shown: UI/Disabled on Pause/Notice Board/Page", engaged);
        Assert.Contains("hidden: Notice Board/Prompt/Bubble", engaged);
        Assert.InRange(P.position.x, -2.3f, -1.7f); // walked to the spot and held there
        Assert.Equal(new[] { Find<Identity>("Player").UID }, Find<MoveController>("Player").disabled);
        Assert.Equal("UI", Find<UnityEngine.InputSystem.PlayerInput>("Player").currentActionMap.name);
        Assert.Equal("Camera Point", Find<CamTracker>("Camera Crane").pointOfInterest.name);

        string closed = Do("press Interact"); // pressing again lets go, as the panel's Close does
        Assert.Contains("hidden: UI/Disabled on Pause/Notice Board/Page", closed);
        Assert.False(interact.engaged);
        // The panel's Close button must release the engagement the same way a second Interact
        // does, and it also clears the camera's point of interest.
        Do("press Interact", "click Notice Board/Page/Close");
        Assert.False(interact.engaged);
        Assert.Null(Find<CamTracker>("Camera Crane").pointOfInterest);
        // More than 3 units in one second shows that movement is free again.
        Assert.True(Moved("move 1 0 1") > 3);
        Assert.Null(interact.targetTrigger); // left the spot
        Assert.DoesNotContain("[exception]", Output.ToString());
    }

    [Fact]
    public void SpeedsFollowTheModeAndThePlayerFacesTheWayItGoes()
    {
        Start();
        var move = Find<Movement>("Player");
        var body = Host.Find("Player/Animator Container").transform;
        // normal is the one-second baseline distance; every other mode is judged as a ratio of it.
        float normal = Moved("move 1 0 1");
        Assert.True(move.isFacingRight);
        // Facing right is a 180° yaw on both the visual container and the colliders, compared to
        // one decimal place.
        Assert.Equal(180, body.eulerAngles.y, 1);
        Assert.Equal(180, Host.Find("Player/Colliders").transform.eulerAngles.y, 1);
        float gallop = Moved("move 1 0 1 Gallop");
        // Walk and Crouch are toggles: one press turns each on and the next turns it off. Crouch
        // is therefore turned on in the same batch that turns Walk off, so only one mode is active
        // per run.
        Do("press Walk");
        float walk = Moved("move 1 0 1");
        Do("press Walk", "press Crouch");
        float crouch = Moved("move 1 0 1");
        Do("press Crouch");
        // With normal = 4, for example, gallop must fall between 7.2 and 8.8, and walk and crouch
        // between 1.6 and 2.4.
        Assert.InRange(gallop / normal, 1.8f, 2.2f);
        Assert.InRange(walk / normal, 0.4f, 0.6f);
        Assert.InRange(crouch / normal, 0.4f, 0.6f);
        Assert.InRange(Moved("move 1 0 1") / normal, 0.9f, 1.1f); // both toggled off again

        // A short move left flips the facing flag and returns the body's yaw to 0.
        Assert.True(Moved("move -1 0 0.3") < 0);
        Assert.False(move.isFacingRight);
        Assert.Equal(0, body.eulerAngles.y, 1);
    }

    [Fact]
    public void MovementComesBackOnlyWhenEverySourceGivesItBack()
    {
        Start();
        var mc = Find<MoveController>("Player");
        // The locks are taken while paused, and unpausing must leave them in place.
        Do("press Pause");
        mc.Toggle(false, "Clover"); // a conversation's lock
        // Taking the same source's lock twice leaves a single entry, so one Toggle(true) releases
        // it.
        mc.Toggle(false, "Clover");
        Do("press Pause");
        Assert.Equal(new[] { "Clover" }, mc.disabled);
        Assert.Equal(0, Moved("move 1 0 0.5"), 2);
        mc.Toggle(true, "Clover");
        Assert.True(Moved("move 1 0 0.5") > 1);

        // A buck locks movement for a moment; a lock taken meanwhile must outlast it.
        Do("press Crouch");
        // InputHost.Move holds the rightward input across the following waits, unlike a timed move
        // command.
        InputHost.Move(Vector2.right);
        // Crouched and moving, the Jump press starts the buck, and Clover's lock is taken while
        // the buck is still running.
        Do("wait 0.3", "press Jump");
        mc.Toggle(false, "Clover");
        // Despite the held input, the player stays within 0.2 units for 1.5 seconds, so the buck
        // ending did not free movement while Clover's lock stands.
        Assert.InRange(Moved("wait 1.5"), -0.2f, 0.2f);
        InputHost.Move(Vector2.zero);
        // The buck leaves the player out of crouch, even though Crouch was pressed only once.
        Assert.False(Find<Movement>("Player").isCrouching);
    }

    [Fact]
    public void TriggersSwitchTheStationAndTheGround()
    {
        Start();
        // Walking down into the station turns on the darkness and the roof's inside flag, sets
        // outdoor ambience to 0.2 and the hum to full. "wait 1" gives these changes a second
        // before they are read.
        Do("move 0 -1 2.6", "wait 1");
        Assert.True(Find<Animator>("Camera Crane/Darkness").GetBool("Enable Darkness"));
        Assert.True(Find<Animator>("Station/Roof").GetBool("Player Inside"));
        Assert.Equal(0.2f, Find<AudioSource>("Station/Outdoor Ambience").volume, 2);
        Assert.Equal(1f, Find<AudioSource>("Station/Station Hum").volume, 2);
        // The foliage list is captured once inside the station and reused after leaving, to check
        // that the mask setting goes back to None.
        var trees = GameObject.FindGameObjectsWithTag("Foliage").Select(t => t.GetComponent<SpriteRenderer>()).ToList();
        Assert.All(trees, t => Assert.Equal(SpriteMaskInteraction.VisibleOutsideMask, t.maskInteraction));
        var curtain = Find<Animator>("Station/Curtain");
        // The curtain's flag follows direction: it is true after passing right and false after
        // coming back left.
        Do("move 1 0 0.8");
        Assert.True(curtain.GetBool("Player Pass Up"));
        Do("move -1 0 0.5");
        Assert.False(curtain.GetBool("Player Pass Up"));
        Do("move 0 1 1.5", "wait 1");
        Assert.False(Find<Animator>("Camera Crane/Darkness").GetBool("Enable Darkness"));
        Assert.Equal(1f, Find<AudioSource>("Station/Outdoor Ambience").volume, 2);
        Assert.All(trees, t => Assert.Equal(SpriteMaskInteraction.None, t.maskInteraction));

        // Up onto the ledge, then off its side: a fall, a landing with smoke, the low collider.
        Do("move 0 1 4.3");
        Assert.True(P.position.y > 11);
        Assert.True(Host.Find("Player/Colliders/Middle Collider").activeSelf);
        // The smoke is polled over twenty 0.05 s steps and OR-ed together, so a clone that exists
        // at any sampled moment counts.
        bool smoke = false;
        float top = P.position.y;
        Do("move 1 0 1");
        for (int i = 0; i < 20; i++) { Do("wait 0.05"); smoke |= Host.Find("Landing Smoke(Clone)") != null; }
        Assert.True(smoke);
        // A drop of more than 2 units counts as the fall, and the landing swaps the middle
        // collider for the bottom one.
        Assert.True(P.position.y < top - 2);
        Assert.True(Host.Find("Player/Colliders/Bottom Collider").activeSelf);
        Assert.False(Host.Find("Player/Colliders/Middle Collider").activeSelf);
        // y is taken after landing; if it is unchanged to two decimals a second later, the fall
        // has stopped.
        float y = P.position.y;
        Do("wait 1");
        Assert.Equal(y, P.position.y, 2); // landed: the fall has stopped
    }

    [Fact]
    public void ItemsArePickedUpUsedAndDropped()
    {
        Start();
        // The recorder is attached before any action, so every parameter turned on during the test
        // is captured.
        var fired = Fired();
        var hold = Host.Find("Player/Animator Container/Body/Head/Held Item").transform;
        var acts = Find<ActivityHandler>("Player");
        Do("move 0 -1 1.1", "move -1 0 1.2", "press Pickup", "wait 0.5");
        var apple = Host.Find("Apple").transform;
        Assert.Equal(hold, apple.parent);
        // A held item sorts at 10 and goes back to 0 once it is dropped.
        Assert.Equal(10, apple.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(apple, hold.GetComponent<ItemReference>().itemRef);
        // Use consumes the apple, and Pickup then drops it, which clears its parent.
        Do("press Use", "press Pickup", "wait 0.5");
        Assert.Contains("Held Item:Consume", fired);
        Assert.Null(apple.parent);
        Assert.Equal(0, apple.GetComponent<SpriteRenderer>().sortingOrder);

        // Each "move -1 0 0.37" steps to the next item lying further left. This item's use extends
        // a stick on the player's animator.
        Do("move -1 0 0.37", "press Pickup", "wait 0.5", "press Use", "press Pickup", "wait 0.5");
        Assert.Contains("Animator Container:Extend Stick", fired);
        Do("move -1 0 0.37", "press Pickup", "wait 0.5");
        Assert.Equal("Fishing Rod", hold.GetChild(0).name);
        // Holding the rod adds a fishing activity, and dropping it empties the activity list.
        Assert.Contains(acts.activities, a => a.activity == Activity.activities.fishing);
        Do("press Use");
        // A cast fires on both the player's animator and the rod itself.
        Assert.Contains("Animator Container:Cast Fishing Line", fired);
        Assert.Contains("Fishing Rod:Cast Fishing Line", fired);
        Do("press Pickup", "wait 0.5");
        Assert.Empty(acts.activities);
        Do("move -1 0 0.37", "press Pickup", "wait 0.5");
        // The count is snapshotted so the check that follows can show Use added no parameter.
        int before = fired.Count;
        Do("press Use");
        Assert.Equal("Pebble", hold.GetChild(0).name);
        Assert.Equal(before, fired.Count); // a static item has no use
        Do("press Pickup", "wait 0.5");

        // Holding the pebble beside the rod lying there, a pickup drops the pebble and leaves the rod.
        Do("move 0 1 0.37", "press Pickup", "wait 0.5");
        Assert.Equal("Pebble", hold.GetChild(0).name);
        var rod = Host.Find("Fishing Rod").transform;
        // The rod is placed 0.4 below the player so that both items are in reach. Its unchanged
        // position afterwards shows it was not picked up.
        rod.position = Find<Transform>("Player").position + new Vector3(0, -0.4f);
        Vector3 lying = rod.position;
        Do("press Pickup", "wait 0.5");
        Assert.Equal(0, hold.childCount);
        Assert.Equal(lying, rod.position);

        // Sit; reading pauses in a conversation and resumes; standing ends both.
        var anim = Find<Animator>("Player/Animator Container");
        Do("press Sit");
        Assert.True(anim.GetBool("Is Sitting"));
        // Reading is added directly, with canInterrupt set. An interruption hides its animation
        // but keeps sitting, and both activities stay in the list; ending the interruption brings
        // reading back.
        acts.ToggleActivity(new Activity { activity = Activity.activities.reading, canInterrupt = true }, true);
        acts.ToggleInterruption(true);
        Assert.False(anim.GetBool("Is Reading"));
        Assert.True(anim.GetBool("Is Sitting"));
        Assert.Equal(2, acts.activities.Count);
        acts.ToggleInterruption(false);
        Assert.True(anim.GetBool("Is Reading"));
        // Standing clears both bools and every activity.
        Do("press Sit");
        Assert.False(anim.GetBool("Is Sitting"));
        Assert.False(anim.GetBool("Is Reading"));
        Assert.Empty(acts.activities);
    }

    [Fact]
    public void BuckingShakesTheBushAndGallopingDragsTheCart()
    {
        Start();
        var bush = Find<TreeShake>("Bush");
        // Walking to the bush and jumping while not crouched gives no shake.
        Do("move 1 0 1.05", "move 0 1 0.8", "press Jump");
        Assert.False(bush.shaking); // no buck unless crouched
        Do("press Crouch", "press Jump");
        Assert.True(bush.shaking);

        // A second Start reloads the scene, so the cart run begins from fresh positions.
        Start();
        var cart = Host.Find("Cart").transform;
        // The player reaches the cart and gallops right; a cart past x = -7 shows it was dragged.
        Do("move 0 -1 0.4", "move -1 0 2.85", "move 1 0 1 Gallop");
        Assert.True(cart.position.x > -7);
        float x = cart.position.x;
        // At the normal pace the cart stays put, to two decimals.
        Do("move 1 0 1");
        Assert.Equal(x, cart.position.x, 2); // left behind at a walk
    }

    [Fact]
    public void APerformanceWalksItsMarksWaitsEachLapAndGivesControlBack()
    {
        Start();
        var mc = Find<MoveController>("Player");
        var post = Host.Find("Pier/Post").transform;
        var end = Host.Find("Pier/Pier End").transform;
        // Stepping onto the pier starts a performance that locks movement under "Pier". After 3
        // seconds the lock is gone and the player stands within 0.4 of the pier end.
        Do("move 1 -1 2.8");
        Assert.Contains("Pier", mc.disabled);
        Do("wait 3");
        Assert.Empty(mc.disabled);
        Assert.True(Vector2.Distance(P.position, end.position) < 0.4f);
        Assert.True(Moved("move 1 0 0.5") > 1);

        // Looping: every lap stops at the post for its wait.
        var walk = Find<StagePerformance>("Pier");
        // Looping is switched on and SetActiveDirection restarts the walk.
        walk.loopingDirections = true;
        walk.SetActiveDirection();
        var stays = new List<float>();
        float stay = 0;
        // 600 steps of 0.02 s simulate 12 seconds. stay accumulates time spent within 0.15 of the
        // post, and it is recorded and reset when the player, having stayed, next comes within 0.3
        // of the end.
        for (int i = 0; i < 600; i++)
        {
            Do("wait 0.02");
            if (Vector2.Distance(P.position, post.position) < 0.15f) stay += 0.02f;
            else if (stay > 0 && Vector2.Distance(P.position, end.position) < 0.3f) { stays.Add(stay); stay = 0; }
        }
        // At least three laps are needed, each with a stay of at least 0.45 s; the stays are
        // printed on failure. The Pier lock is held throughout the loop.
        Assert.True(stays.Count >= 3, string.Join(" ", stays));
        Assert.All(stays, s => Assert.True(s >= 0.45f, string.Join(" ", stays)));
        Assert.Contains("Pier", mc.disabled);
    }

    [Fact]
    public void TheWandererGoesOnToNewMarksAroundItsStart()
    {
        Start();
        var pony = Host.Find("Wandering Pony").transform;
        Vector2 start = pony.position;
        var visits = new List<GameObject>();
        // This loop also covers 12 simulated seconds, checking the pony's surroundings at each
        // 0.02 s step.
        for (int i = 0; i < 600; i++)
        {
            Do("wait 0.02");
            // The nearest mark: a new one may fall close by an old one.
            var at = Engine.AllObjects().OrderBy(m => Vector2.Distance(m.transform.position, pony.position)).FirstOrDefault(m => m.name == "Wandering Pony's Stage Mark" && Vector2.Distance(m.transform.position, pony.position) < 0.12f);
            // Consecutive repeats are skipped, so lingering on one mark across steps records a
            // single visit.
            if (at != null && (visits.Count == 0 || visits[^1] != at)) visits.Add(at);
            // The pony must stay within 2.5 units of where it began at every step.
            Assert.True(Vector2.Distance(pony.position, start) < 2.5f);
        }
        Assert.True(visits.Count >= 3, visits.Count.ToString());
        // Equal counts mean no mark was visited twice, even with other marks in between.
        Assert.Equal(visits.Count, visits.Distinct().Count()); // never back to an old mark
    }
}
