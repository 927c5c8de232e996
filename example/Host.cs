// The host: does Unity's part for the game's scripts. It registers the scenes built in Scenes*.cs,
// runs frames, takes the typed commands and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// All output goes to this writer; the static event handlers reach it only through current, so
    /// a Host prints nothing until its Start has run.
    /// </summary>
    readonly TextWriter output;
    /// <summary>
    /// The latest text of each TMP_Text changed since the last Report. A text changed twice in one
    /// command keeps only its final value, and a text on a hidden object stays here until it is
    /// shown.
    /// </summary>
    readonly Dictionary<TMP_Text, string> changedTexts = new Dictionary<TMP_Text, string>();
    /// <summary>
    /// Each RectTransform object whose activity changed, paired with its state before the first
    /// change. A second change to the same object is not added, so a panel hidden and shown again
    /// within one command compares equal and prints nothing.
    /// </summary>
    readonly List<(GameObject go, bool before)> changedPanels = new List<(GameObject, bool)>();
    /// <summary>
    /// The .pon files under the persistent data path, keyed by relative path with their last UTC
    /// write time. Start takes the first snapshot and every Report replaces it after comparing.
    /// </summary>
    Dictionary<string, DateTime> savedFiles = new Dictionary<string, DateTime>();
    public bool Quit => Application.quitRequested;

    public Host(TextWriter output) { this.output = output; }

    /// <summary>
    /// The static constructor hooks the engine's events once for the whole process, and each
    /// handler forwards to whichever Host last ran Start; while current is null the null checks
    /// drop the events.
    /// </summary>
    static Host current;
    static Host()
    {
        // Plain logs get a "[log] " prefix; other types print their type name in lower case, so a
        // LogType.Warning with text "x" prints "[warning] x".
        Debug.logHandler = (type, text) => current?.output.WriteLine(type == LogType.Log ? "[log] " + text : $"[{type.ToString().ToLower()}] {text}");
        TMP_Text.TextChanged += (t, s) => { if (current != null) current.changedTexts[t] = s; };
        // The event passes the new state, so the state before is its negation: a panel being shown
        // arrives with active true and is stored with before false. Only objects with a
        // RectTransform are tracked.
        Engine.ActiveChanged += (go, active) => { if (go.transform is RectTransform && current != null && !current.changedPanels.Exists(p => p.go == go)) current.changedPanels.Add((go, !active)); };
        SceneManager.SceneStarted += s => current?.output.WriteLine($"== scene: {s.name} ==");
        // What the scene hides as it is laid out is no change a player sees.
        SceneManager.sceneLoaded += (s, m) => current?.changedPanels.Clear();
    }

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>Registers the scenes and loads the first, as the player does when the game starts.</summary>
    public void Start(string firstScene = null)
    {
        // The engine is reset before current is set and the scenes registered, so a second Start
        // begins from an empty world. The save files are snapshotted before the first load, so
        // files already on disk are not reported as saved.
        Engine.Reset();
        current = this;
        Scenes.Register();
        savedFiles = SaveFiles();
        SceneManager.LoadNow(firstScene ?? Scenes.First);
        // One frame runs after loading, then Report prints what that first frame showed and
        // changed.
        Engine.Frame();
        Report();
    }

    public void Execute(string line)
    {
        // Words are split on single spaces with empty entries dropped, so runs of spaces are
        // harmless; a blank line returns before Report and prints nothing.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // Only the command word is lowercased; the arguments keep their case for paths, action
        // names and values.
        try { Run(w[0].ToLowerInvariant(), w.Skip(1).ToArray()); }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // These three exception types cover an unparsable number from Float, an argument read
            // past the end of the array, and Path's "no object" error; any other exception leaves
            // Execute.
            output.WriteLine($"? {e.Message} (type 'help')");
        }
        // Report runs after an error too, so changes made before the failure are still printed.
        Report();
    }

    void Run(string cmd, string[] a)
    {
        switch (cmd)
        {
            case "help":
                output.WriteLine("press ACTION|<Device>/control   tap an action (or a control)\n" +
                                 "hold ACTION SECONDS             hold it down\n" +
                                 "move X Y SECONDS [ACTION]       hold the Move action at (X,Y) (and ACTION, e.g. Gallop)\n" +
                                 "aim X Y                         point the stick/mouse for the reply wheel\n" +
                                 "wait SECONDS                    let time pass\n" +
                                 "click PATH                      click a Button or Toggle, or open a Dropdown\n" +
                                 "set PATH VALUE                  set a Slider, InputField or Dropdown (\"\" for an empty text)\n" +
                                 "show PATH                       an object's state, position and texts\n" +
                                 "scene NAME                      load a scene\n" +
                                 "quit                            leave");
                break;
            // A press is a hold of 0.1 seconds.
            case "press": Input(a[0], 0.1f); break;
            case "hold": Input(a[0], Float(a[1])); break;
            case "move":
                // The optional fourth word is pressed before the stick moves, so an unknown name
                // prints an error and nothing moves.
                if (a.Length > 3 && !InputHost.Press(a[3])) { output.WriteLine($"? no action or control '{a[3]}'"); break; }
                InputHost.Move(new Vector2(Float(a[0]), Float(a[1])));
                // Without a third word the move lasts 0.5 seconds.
                Engine.Run(a.Length > 2 ? Float(a[2]) : 0.5f);
                // The stick is centred and the extra action released before the closing frame, so
                // that frame sees the input let go.
                InputHost.Move(Vector2.zero);
                if (a.Length > 3) InputHost.Release(a[3]);
                Engine.Frame();
                break;
            case "aim": InputHost.Aim(new Vector2(Float(a[0]), Float(a[1]))); Engine.Frame(); break;
            case "wait": Engine.Run(Float(a[0])); break;
            case "click": Click(Path(a)); break;
            // The last word is the value and all words before it the path, so a path may contain
            // spaces; a value typed as two quote characters becomes the empty string. For "set
            // UI/Name Star_Song" the path is "UI/Name" and the value "Star_Song", which Set turns
            // into "Star Song".
            case "set": Set(Path(a.Take(a.Length - 1).ToArray()), a[^1] == "\"\"" ? "" : a[^1]); break;
            case "show": Show(Path(a)); break;
            // The words are joined back with single spaces, so scene names with spaces work.
            case "scene": SceneManager.LoadScene(string.Join(" ", a)); Engine.Frame(); break;
            case "quit": Application.Quit(); break;
            default: output.WriteLine($"? unknown command '{cmd}' (type 'help')"); break;
        }
    }

    /// <summary>
    /// Parsing uses the invariant culture, so "0.5" reads the same on every machine; "0,5" throws a
    /// FormatException, which Execute reports.
    /// </summary>
    static float Float(string s) => float.Parse(s, Inv);

    void Input(string what, float seconds)
    {
        // An unknown action or control lets no time pass and releases nothing.
        if (!InputHost.Press(what)) { output.WriteLine($"? no action or control '{what}'"); return; }
        Engine.Run(seconds);
        InputHost.Release(what);
        Engine.Frame();
    }

    /// <summary>Finds an object, active or not, by its path from a root ("UI/Pause Menu") or by its name.</summary>
    public static GameObject Find(string path)
    {
        // Surrounding slashes and quotes are trimmed, so a path typed with a leading slash or in
        // quotes still matches.
        path = path.Trim('/', '"');
        // The objects are listed once, then tried from strictest to loosest: the full path, a path
        // ending at a name boundary (the leading "/" keeps "Menu" from matching "UI/Pause Menu"),
        // a bare name, then a control's label. Within each test the first object in AllObjects
        // order wins.
        var all = Engine.AllObjects().ToList();
        // The label test joins the parent's path with the first TMP_Text found in the Selectable
        // or its children, so a Toggle labelled "Coat" under "Lock Targets" answers to a path
        // ending in "Lock Targets/Coat" whatever the Toggle itself is named.
        return all.FirstOrDefault(g => PathOf(g) == path) ?? all.FirstOrDefault(g => PathOf(g).EndsWith("/" + path)) ?? all.FirstOrDefault(g => g.name == path)
            // or a control by its label, as a player reads it ("Mane Color Card/Lock Targets/Coat")
            ?? all.FirstOrDefault(g => g.GetComponent<Selectable>() != null && g.transform.parent != null && ("/" + PathOf(g.transform.parent.gameObject) + "/" + g.GetComponentInChildren<TMP_Text>()?.text).EndsWith("/" + path));
    }

    static GameObject Path(string[] words)
    {
        string p = string.Join(" ", words);
        // Throws so that Execute prints "? no object ..." and the command stops before anything is
        // clicked or set.
        return Find(p) ?? throw new ArgumentException($"no object '{p}'");
    }

    public static string PathOf(GameObject g)
    {
        string p = g.name;
        // Each ancestor's name is prepended up to the root: an object "Item" under "Panel" under
        // "UI" gives "UI/Panel/Item".
        for (var t = g.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
        return p;
    }

    void Click(GameObject go)
    {
        // As the event system does, a hidden or greyed-out Button or Toggle takes no click.
        if (((Selectable)go.GetComponent<Toggle>() ?? go.GetComponent<Button>()) is Selectable c && !(c.IsActive() && c.IsInteractable()))
        {
            // activeInHierarchy picks the wording: a refusing Selectable on an active object is
            // greyed out, one under a hidden object is hidden.
            output.WriteLine($"? '{go.name}' is {(go.activeInHierarchy ? "greyed out" : "hidden")}: the click does nothing");
            return;
        }
        // As the UI's event system does, a listener's exception is logged and play goes on.
        try
        {
            // Toggle is checked before Button, so an object with both is toggled, not pressed;
            // setting isOn raises the Toggle's listeners. The ArgumentException for other objects
            // passes the filter on to Execute, while listener failures are only logged.
            if (go.GetComponent<Toggle>() is Toggle t) t.isOn = !t.isOn;
            else if (go.GetComponent<Button>() is Button b) b.onClick.Invoke();
            else if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown d) d.OnPointerClick(null); // opens its list
            else throw new ArgumentException($"'{go.name}' is no Button, Toggle or Dropdown");
        }
        catch (Exception e) when (!(e is ArgumentException)) { Debug.LogException(e); }
        // The frame runs after a logged listener exception as well, but not when the object takes
        // no click.
        Engine.Frame();
    }

    void Set(GameObject go, string value)
    {
        // An unparsable value throws a FormatException before anything changes.
        if (go.GetComponent<Slider>() is Slider s) s.value = Float(value);
        else if (go.GetComponent<TMP_InputField>() is TMP_InputField f)
        {
            // Underscores stand for spaces because commands are split on spaces. Both end-of-edit
            // events are then raised with the new text, each in its own try, so a failing
            // onEndEdit listener does not keep onSubmit from running.
            f.text = value.Replace('_', ' ');
            foreach (var ev in new[] { f.onEndEdit, f.onSubmit })
                try { ev.Invoke(f.text); } catch (Exception e) { Debug.LogException(e); }
        }
        else if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown d)
        {
            // An option's text is matched first, so "Side_Mane" selects the option "Side Mane";
            // only when no option matches is the value read as an index, and a word that is
            // neither throws a FormatException.
            int i = d.options.FindIndex(o => o.text == value.Replace('_', ' '));
            d.value = i >= 0 ? i : int.Parse(value, Inv);
        }
        else throw new ArgumentException($"'{go.name}' is no Slider, InputField or Dropdown");
        Engine.Frame();
    }

    void Show(GameObject go)
    {
        var p = go.transform.position;
        // Three states: active in the hierarchy, active itself under a hidden parent, or hidden
        // itself; the position is the world position to two decimals. The Y rotation is added only
        // when it does not round to a whole turn, e.g. " turned 180".
        output.WriteLine($"{PathOf(go)}: {(go.activeInHierarchy ? "active" : go.activeSelf ? "active, parent hidden" : "hidden")} at ({p.x.ToString("F2", Inv)}, {p.y.ToString("F2", Inv)})" +
                         $" rotation {go.transform.eulerAngles.z.ToString("F1", Inv)}{(Mathf.Round(go.transform.eulerAngles.y) % 360 != 0 ? " turned " + go.transform.eulerAngles.y.ToString("F0", Inv) : "")} scale {go.transform.localScale.x.ToString("F2", Inv)}");
        // Every component is matched against the cases below; types without a case print nothing,
        // and a Button prints only when it is not interactable.
        foreach (var c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case SpriteRenderer r: output.WriteLine($"  sprite {r.sprite?.name ?? "none"} colour {r.color} order {r.sortingOrder}"); break;
                case Image i: output.WriteLine($"  image {(i.enabled ? "on" : "off")} {i.sprite?.name ?? ""} colour {i.color}"); break;
                case Slider s: output.WriteLine($"  slider {s.value.ToString("F2", Inv)}"); break;
                case Toggle t: output.WriteLine($"  toggle {(t.isOn ? "on" : "off")}"); break;
                // The state time is added only when the animator reports a current state.
                case Animator an: output.WriteLine($"  animator {an.currentState} " + string.Join(" ", an.parameters.Select(x => $"{x.name}={Param(an, x)}")) + (an.currentState != "" ? $" (state time {an.currentStateTime.ToString("F2", Inv)})" : "")); break;
                case Camera cam: output.WriteLine($"  camera size {cam.orthographicSize.ToString("F2", Inv)}"); break;
                case Button b when !b.interactable: output.WriteLine("  button disabled"); break;
                case UnityEngine.Rendering.Universal.Light2D l: output.WriteLine($"  light radius {l.pointLightOuterRadius.ToString("F2", Inv)} intensity {l.intensity.ToString("F2", Inv)}"); break;
                case AudioSource au: output.WriteLine($"  audio {au.clip?.name ?? "no clip"} volume {au.volume.ToString("F2", Inv)} {(au.isPlaying ? "playing" : "stopped")}{(au.mute ? " muted" : "")}"); break;
                case UnityEngine.Rendering.Volume v: output.WriteLine("  volume " + string.Join(" ", v.profile.components.Select(x => $"{x.name} {(x.active ? "on" : "off")}"))); break;
                case MixerManager m:
                    // For each volume slider the channel name comes from its AudioChannelSlider,
                    // and the mixer's float of that name is printed in dB to one decimal.
                    output.WriteLine($"  mixer snapshot {m.mixer.currentSnapshot?.name} " + string.Join(" ", m.volumeSliders.Select(x => x.GetComponent<AudioChannelSlider>().channelName)
                        .Select(n => { m.mixer.GetFloat(n, out float db); return $"{n} {db.ToString("F1", Inv)} dB"; })));
                    break;
            }
        }
        // Texts come from the object and all its children, inactive ones included, with the alpha
        // shown only when it is below 1.
        foreach (var t in go.GetComponentsInChildren<TMP_Text>(true))
            output.WriteLine($"  text {PathOf(t.gameObject)}: \"{t.text}\"" + (t.color.a < 1 ? $" alpha {t.color.a.ToString("F2", Inv)}" : ""));
    }

    /// <summary>
    /// Float parameters print to two decimals and Int ones as integers; every other type is read
    /// with GetBool.
    /// </summary>
    static string Param(Animator an, AnimatorControllerParameter p) =>
        p.type == AnimatorControllerParameterType.Float ? an.GetFloat(p.name).ToString("F2", Inv) : p.type == AnimatorControllerParameterType.Int ? an.GetInteger(p.name).ToString() : an.GetBool(p.name).ToString();

    /// <summary>Prints what changed on screen and on disk since the last command.</summary>
    void Report()
    {
        // Destroyed objects test false and are skipped; a panel prints only if its activity now
        // differs from before the command.
        foreach (var (go, before) in changedPanels)
            if (go && go.activeSelf != before) output.WriteLine($"{(go.activeSelf ? "shown" : "hidden")}: {PathOf(go)}");
        changedPanels.Clear();
        // The loop runs over a copy because entries are removed as it goes. A text on an inactive
        // object is kept for a later Report; a destroyed or emptied text is dropped without
        // printing.
        foreach (var kv in changedTexts.ToList())
        {
            if (kv.Key && !kv.Key.gameObject.activeInHierarchy) continue; // printed when it is shown
            if (kv.Key && !string.IsNullOrEmpty(kv.Value)) output.WriteLine($"\"{PathOf(kv.Key.gameObject)}\": {kv.Value}");
            changedTexts.Remove(kv.Key);
        }
        // A file new since the last snapshot or written since then prints "saved", one gone prints
        // "deleted", and the new snapshot becomes the baseline.
        var now = SaveFiles();
        foreach (var kv in now)
            if (!savedFiles.TryGetValue(kv.Key, out var t) || t != kv.Value) output.WriteLine($"saved: {kv.Key}");
        foreach (var k in savedFiles.Keys.Except(now.Keys)) output.WriteLine($"deleted: {k}");
        savedFiles = now;
    }

    static Dictionary<string, DateTime> SaveFiles()
    {
        string root = Application.persistentDataPath;
        // All .pon files in the persistent data folder and its subfolders, keyed by path relative
        // to it, with the last write time read in UTC.
        return Directory.EnumerateFiles(root, "*.pon", SearchOption.AllDirectories)
            .ToDictionary(f => System.IO.Path.GetRelativePath(root, f), File.GetLastWriteTimeUtc);
    }
}
