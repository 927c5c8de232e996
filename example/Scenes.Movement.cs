// The main scene's part for moving about: the ground and a ledge to fall from, the notice board to
// engage, the station with its event triggers, an item of each kind to pick up and use, sitting, a bush
// to buck, a cart to drag, a pony that wanders, a short scripted walk on the pier, and the debug scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MainMovement(GameObject player, GameObject npc)
    {
        var input = player.GetComponent<PlayerInput>();
        var prefabs = Obj("Movement Prefabs");
        prefabs.SetActive(false);
        var smoke = Obj("Landing Smoke", prefabs.transform);
        Add<SpriteRenderer>(smoke);
        Add<LandingSmoke>(smoke);

        // Ground heights are tilemaps on layers 6 (low) and 7 (the ledge north of the start).
        GameObject Tiles(string name, string tag, int layer, float x, float y, float w, float h)
        {
            var go = Obj(name, null, x, y);
            go.tag = tag; go.layer = layer;
            Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.size = new Vector2(w, h); });
            return go;
        }
        Tiles("Ground", "Tilemap Ground", 6, 0, -45, 200, 110);
        Tiles("Ledge", "Tilemap Ground", 7, 0, 13.175f, 6, 5.65f);
        Tiles("Cliff Face", "Tilemap Walls", 7, 0, 10.175f, 6, 0.35f);
        Gravity(player, smoke.transform);

        // The player's other handlers: pick up, use, sit; the held item sits in the mouth.
        var container = player.transform.Find("Animator Container");
        var anim = container.GetComponent<Animator>();
        var hold = container.Find("Body/Head/Held Item").gameObject;
        var holdAnim = Add<Animator>(hold);
        var itemRef = Add<ItemReference>(hold);
        Add<ObjectReposition>(hold, o => o.resetToZero = true);
        var pickup = Add<Pickup>(player, p => { p.objectHold = hold.transform; p.ponAnimator = anim; p.itemReference = itemRef; });
        var pickupInput = Add<PickupController>(player);
        Add<UseHeldItem>(player, u => { u.playerAnimator = anim; u.heldItemAnimator = holdAnim; u.itemContainer = hold.transform; });
        var useInput = Add<UseController>(player);
        Add<StanceChange>(player, s => s.ponyAnimator = anim);
        var sitInput = Add<StanceChangeController>(player);
        PlayerAction += (go, ctx) =>
        {
            if (go != player) return;
            if (ctx.action.name == "Pickup") pickupInput.TryPickup(ctx);
            else if (ctx.action.name == "Use") useInput.UseItem(ctx);
            else if (ctx.action.name == "Sit") sitInput.InputToggleSit(ctx);
        };
        // The clips' events land on the animator's object: the pickup clip takes the item in mid-way.
        var events = Add<UnityAnimEvents>(container.gameObject);
        var grab = new NamedEvent { eventName = "Pickup", uEvent = new UnityEngine.Events.UnityEvent() };
        grab.uEvent.AddListener(pickup.PerformPickup);
        events.events.Add(grab);
        Clip(anim, "Pickup", on => { if (on) events.StartCoroutine(After(0.3f, () => anim.FireEvent(new AnimationEvent { functionName = "CallEvent", stringParameter = "Pickup" }))); });
        foreach (var state in new[] { "Jump", "Extend Stick", "Cast Fishing Line" }) Clip(anim, state, on => { if (on) anim.Play(state); });
        Clip(holdAnim, "Consume", on => { if (on) holdAnim.Play("Consume"); });
        Add<HoofSteps>(container.gameObject);

        // A buck kicks out behind (the clip shows the hitbox for a moment): bucking the bush shakes it.
        var hitbox = Obj("Buck Hitbox", player.transform.Find("Colliders"), 0.6f, 0);
        Add<BoxCollider2D>(hitbox, c => { c.isTrigger = true; c.size = new Vector2(0.6f, 0.4f); });
        hitbox.SetActive(false);
        Clip(anim, "Jump", on => { if (on) { hitbox.SetActive(true); events.StartCoroutine(After(0.3f, () => hitbox.SetActive(false))); } });
        var bush = Obj("Bush", null, 3, 3);
        Add<SpriteRenderer>(bush);
        Add<CircleCollider2D>(bush, c => { c.isTrigger = true; c.radius = 0.5f; });
        var rustle = Add<TreeShake>(bush);
        Add<BuckEvent>(bush).onBuck.AddListener(rustle.ShakeBurst);

        // The cart: bumping into it hitches it, and galloping drags it along.
        var cart = Obj("Cart", null, -12, -2);
        cart.tag = "Pullable";
        Add<SpriteRenderer>(cart);
        Add<BoxCollider2D>(cart, c => c.size = new Vector2(1.2f, 0.8f));
        var hitch = Add<AnyEventTrigger>(player, a => a.targetTag = "Pullable");
        hitch.onCollisionEnter.AddListener(() => player.GetComponent<Movement>().PullNewObject(hitch));

        // The notice board: walk up, Interact, read; its Close button lets go.
        var board = Obj("Notice Board", null, -2, -4);
        board.tag = "Interact Trigger";
        Add<SpriteRenderer>(board);
        Add<BoxCollider2D>(board, c => { c.isTrigger = true; c.size = new Vector2(1.6f, 1.2f); });
        var range = Obj("Prompt Range", board.transform);
        range.tag = "Button Prompt Trigger";
        Add<CircleCollider2D>(range, c => { c.isTrigger = true; c.radius = 1.8f; });
        var prompt = Obj("Prompt", board.transform, 0, 1.4f);
        var promptAnim = Add<Animator>(prompt);
        var bubble = UIObj("Bubble", prompt.transform);
        bubble.SetActive(false);
        var icon = Add<FlexibleIconPrompt>(UIObj("Button Icon", bubble.transform), f => f.actionReference = InputActionReference.Create(input.actions["Player/Interact"]));
        icon.gameObject.SetActive(false);
        Label("Key", icon.transform);
        Clip(promptAnim, "Reveal", on => { if (on) bubble.SetActive(true); });
        Clip(promptAnim, "Hide", on => { if (on) bubble.SetActive(false); });
        Clip(promptAnim, "Button Reveal", on => { if (on) { bubble.SetActive(true); icon.gameObject.SetActive(true); } });
        Clip(promptAnim, "Button Hide", on => { if (on) icon.gameObject.SetActive(false); });
        var boardUI = UIObj("Notice Board", GameObject.Find("UI").transform.Find("Disabled on Pause"));
        var uiAnim = Add<Animator>(boardUI);
        var page = UIObj("Page", boardUI.transform);
        page.SetActive(false);
        Clip(uiAnim, "Active", on => page.SetActive(on));
        Label("Notice", page.transform, "Lost: one red scarf, last seen by the station. Ask at the pier.");
        var trigger = Add<InteractTrigger>(board, t =>
        {
            t.interactUI = boardUI; t.interactPrompt = prompt.transform; t.flexIcon = icon; t.eyeFocus = board.transform;
            t.positioningSpeed = 2; t.lockRadius = 0.2f; t.willLockCamera = true; t.camPOI = Obj("Camera Point", board.transform, 0, 0.5f).transform;
        });
        Button("Close", page.transform, "Close", trigger.ForceDisengage);

        // The station: inside it the roof hides, the camera darkens, the ambience swaps and the foliage is masked.
        var station = Obj("Station", null, 0, -10);
        var roof = Add<Animator>(Obj("Roof", station.transform, 0, 1));
        var curtain = Add<Animator>(Obj("Curtain", station.transform, 2, 0));
        AudioTransition Ambience(string name, float volume)
        {
            var go = Obj(name, station.transform);
            Add<AudioSource>(go, s => { s.clip = AudioClip.Create(name, 44100, 1, 44100, false); s.loop = true; s.volume = volume; s.Play(); });
            return Add<AudioTransition>(go, a =>
            {
                a.defaultDuration = 1;
                a.adjustments = new[] { new Sound { name = "Default", volume = 1, pitch = 1, simplified = true }, new Sound { name = "Distant", volume = 0.2f, pitch = 1, simplified = true } };
            });
        }
        var ambience = new[] { Ambience("Outdoor Ambience", 1), Ambience("Station Hum", 0.2f) };
        void Event(string name, string eventName, float x, float y, float w, float h)
        {
            var go = Tiles(name, "Event Trigger", 0, x, y, w, h);
            go.transform.SetParent(station.transform, true);
            Add<EventTrigger>(go, e => { e.eventName = eventName; e.roofAnimator = roof; e.curtainAnimator = curtain; e.audioTrans = ambience; });
        }
        Event("Doorstep", "Outside Station", 0, -7.4f, 6, 0.6f);
        Event("Waiting Room", "Inside Station", 0, -10, 6, 4);
        Event("Dressing Room", "Inside Dressing Room", 2.5f, -10.5f, 1, 3);
        Event("Dressing Room Door", "Outside Dressing Room", 1.75f, -10.5f, 0.5f, 3);
        foreach (var x in new[] { 5f, 7f })
        {
            var tree = Obj("Tree", null, x, -9);
            tree.tag = "Foliage";
            Add<SpriteRenderer>(tree);
            Add<TreeMask>(tree);
        }

        // An item of each kind, west of the board; the rod's line has its own animator.
        GameObject Item(string name, GrabbableObject.itemTypes type, float x)
        {
            var go = Obj(name, null, x, -5);
            go.tag = "Grabbable Object";
            Add<SpriteRenderer>(go);
            Add<Animator>(go);
            Add<CircleCollider2D>(go, c => { c.isTrigger = true; c.radius = 0.2f; });
            Add<GrabbableObject>(go, g => { g.itemType = type; g.holdPos = new Vector2(0.1f, 0); g.holdRot = new Vector3(0, 0, 30); g.altHoldPos = new Vector2(0.2f, 0.3f); g.altHoldRot = new Vector3(0, 0, 60); });
            return go;
        }
        Item("Apple", GrabbableObject.itemTypes.Consumable, -5);
        Item("Marshmallow Stick", GrabbableObject.itemTypes.MarshmallowStick, -6.5f);
        Add<Animator>(Obj("Line", Item("Fishing Rod", GrabbableObject.itemTypes.FishingRod, -8).transform));
        Item("Pebble", GrabbableObject.itemTypes.Static, -9.5f);

        // A pony that wanders around where it stands.
        var walker = Obj("Wandering Pony", null, 14, -4);
        Add<Rigidbody2D>(walker, r => { r.gravityScale = 0; r.drag = 10; });
        Add<CircleCollider2D>(walker, c => c.radius = 0.4f);
        var walkerAnim = Add<Animator>(Obj("Animator Container", walker.transform));
        var walkerCols = Obj("Colliders", walker.transform);
        var walkerEyes = Add<EyeTrack>(walker, e => e.iris = Obj("Iris", walkerAnim.transform).transform);
        Add<Movement>(walker, m => { m.playerAnimator = walkerAnim; m.colliders = walkerCols.transform; m.eyeTrack = walkerEyes; m.speed = 20; });
        Add<ActivityHandler>(walker);
        Add<MoveController>(walker, m => { m.playerAnimator = walkerAnim; m.thisRB = walker.GetComponent<Rigidbody2D>(); });
        Gravity(walker, smoke.transform);
        var wander = Add<StagePerformance>(walker, s => { s.actor = walker.transform; s.markRadius = 0.05f; });
        Add<Behavior>(walker, b => { b.stagePerformance = wander; b.activeBehavior = Behavior.behaviors.Wander; b.maxRange = 1.5f; b.speed = 2; });

        // The pier: stepping on it walks the player to its end, a pause at the post, then control comes back.
        var pier = Obj("Pier", null, 8, -8);
        Add<BoxCollider2D>(pier, c => { c.isTrigger = true; c.size = new Vector2(1, 1); });
        var walk = Add<StagePerformance>(pier, s =>
        {
            s.actor = player.transform; s.markRadius = 0.1f;
            s.stageDirections = new List<StageDirection>
            {
                new StageDirection { targetMovePos = Obj("Post", pier.transform, 2, 0).transform, moveSpeed = 2, softRadius = 0.3f, waitAtMark = 0.5f },
                new StageDirection { targetMovePos = Obj("Pier End", pier.transform, 2, -2).transform, moveSpeed = 2, softRadius = 0.3f },
            };
        });
        var onPier = Add<AnyEventTrigger>(pier, a => a.targetTag = "Character");
        onPier.onTriggerEnter.AddListener(walk.SetActiveDirection);

        // Debug scripts left in the scene, out of the way and wired to nothing.
        var debug = Obj("Debug", null, 40, 40);
        Add<Rigidbody2D>(debug, r => r.bodyType = RigidbodyType2D.Kinematic);
        Add<CircleCollider2D>(debug, c => c.isTrigger = true);
        Add<AAAAAAA>(debug);
        Add<DELETEMEJump>(debug, j => { j.jumpStrength = 10; j.jumpTime = 0.2f; });
        Add<FuckColliders>(debug);
    }

    /// <summary>The character prefab's height probe: ObjectGravity two levels under the character, with the
    /// colliders it switches for each ground height.</summary>
    static ObjectGravity Gravity(GameObject character, Transform smoke)
    {
        var cols = character.transform.Find("Colliders");
        GameObject Height(string name, int layer)
        {
            var go = Obj(name, cols);
            go.layer = layer;
            Add<BoxCollider2D>(go, b => b.size = new Vector2(0.8f, 0.3f));
            go.SetActive(false);
            return go;
        }
        var probe = Obj("Ground Probe", cols, 0, -0.3f);
        Add<CircleCollider2D>(probe, c => { c.isTrigger = true; c.radius = 0.15f; });
        return Add<ObjectGravity>(probe, g =>
        {
            g.bottomCollider = Height("Bottom Collider", 6); g.middleCollider = Height("Middle Collider", 7); g.topCollider = Height("Top Collider", 8);
            g.thisRB = character.GetComponent<Rigidbody2D>(); g.landingSmoke = smoke; g.allowColliders = true;
        });
    }

    /// <summary>Stand-in for an animator controller's clips (the engine stand-in plays none): what the clip does
    /// when the parameter turns on (a trigger set, a bool true) or a bool turns off.</summary>
    static void Clip(Animator animator, string parameter, Action<bool> clip) =>
        Animator.ParameterChanged += (a, name, value) => { if (a == animator && name == parameter && value is bool on) clip(on); };

    static IEnumerator After(float seconds, Action then)
    {
        yield return new WaitForSeconds(seconds);
        then();
    }
}
