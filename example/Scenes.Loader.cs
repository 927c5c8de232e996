// The start of the game: the loading screen (GameJamLoader), then the credits (SceneLoader) that load
// the main scene behind them and keep themselves over it until they fade out.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    /// <summary>Set while the credits roll over a main scene that starts frozen.</summary>
    static bool creditsRolling;

    static partial void RegisterLoader()
    {
        First = "Loader";
        SceneManager.Register("Loader", LoaderScene);
        SceneManager.Register("Credits", CreditsScene);
    }

    static void LoaderScene()
    {
        var ui = UIObj("UI", null);
        var loading = Label("Loading", ui.transform, "Loading...");
        var prompt = Label("Ready", ui.transform, "");
        Add<GameJamLoader>(Obj("Loader"), l =>
        {
            l.sceneToLoad = "Credits";
            l.completionDelay = 1.5f;
            l.ready.AddListener(() => { loading.text = ""; prompt.text = "Here we go!"; });
        });
    }

    static void CreditsScene()
    {
        creditsRolling = true;
        var credits = UIObj("Credits UI", null);
        var preCredits = Add<Animator>(UIObj("Pre Credits", credits.transform));
        var roll = Add<Animator>(UIObj("Credits", credits.transform));
        var shown = Add<AnimationTrigger>(UIObj("Credits Shown", credits.transform));
        var done = Add<AnimationTrigger>(UIObj("Credits Done", credits.transform));
        var events = Add<UnityAnimEvents>(credits, e => e.events = new List<NamedEvent>
        {
            new NamedEvent { eventName = "Credits Shown", uEvent = new UnityEngine.Events.UnityEvent() },
            new NamedEvent { eventName = "Credits Done", uEvent = new UnityEngine.Events.UnityEvent() },
        });
        events.events[0].uEvent.AddListener(() => shown.animBool = true);
        events.events[1].uEvent.AddListener(() => { done.animBool = true; creditsRolling = false; });
        Label("Credits Text", roll.transform, "A game by its makers");
        Add<CreditsClip>(credits, c => { c.roll = roll; c.events = events; });
        Add<SceneLoader>(credits, s =>
        {
            s.sceneToLoad = "Main"; s.creditAnimator = roll; s.preCreditAnimator = preCredits;
            s.creditTriggers = new[] { shown, done };
            s.objectsToPreserve = new[] { credits };
        });
    }

    /// <summary>Plays the credits' animation clip, as the engine would: its events fire at their times
    /// (on unscaled time, since the main scene under the credits starts frozen).</summary>
    class CreditsClip : MonoBehaviour
    {
        public Animator roll;
        public UnityAnimEvents events;
        float shownAt = 2f, loadedAt = -1f;

        void Update()
        {
            shownAt -= Time.unscaledDeltaTime;
            if (shownAt <= 0 && shownAt > -100) { shownAt = -100; events.CallEvent("Credits Shown"); }
            if (loadedAt < 0 && roll.GetBool("Loaded")) loadedAt = 2f;
            else if (loadedAt > 0 && (loadedAt -= Time.unscaledDeltaTime) <= 0) { loadedAt = 0; events.CallEvent("Credits Done"); }
        }
    }
}
