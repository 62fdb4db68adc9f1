/*
 * Turns text action lines into engine input. Do splits a line into a verb and words, finds the
 * target object through Target and Find, and works its UI component or the engine's key and clock
 * state. It then advances one frame through Engine.Frame. Find walks Engine.Roots and then
 * children, one path part at a time. Target tries ever longer runs of words, so object names may
 * contain spaces. Drag feeds pointer events to an object's drag handlers and keeps
 * Engine.mousePosition in step. Look renders an object tree as indented text, one line per object.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Takes a user's actions, one a line, as the engine's input would deliver them; each action is
/// followed by one frame. PATH is names from a root joined by "/"; a number picks a child by index.
/// </summary>
public static class Player
{
    /// <summary>
    /// Printed by Program at start and by Do for any unknown verb.
    /// </summary>
    public const string Help =
        "actions: click PATH | drag PATH X Y | pick PATH TEXT | slide PATH VALUE | type PATH TEXT | " +
        "key KEY SECONDS | wait SECONDS | message PATH METHOD TEXT | look [PATH] | quit";

    public static GameObject Find(string path)
    {
        // Null means no level has been entered yet, so the first part is matched against the scene
        // roots.
        Transform t = null;
        foreach (string part in path.Split('/'))
        {
            // Builds the candidate list for this part: the roots on the first pass, otherwise the
            // children of the object matched so far.
            var level = t == null ? Engine.Roots.Select(g => g.transform).ToList() : Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();
            // A part that parses as an integer is always taken as an index and never as a name, so
            // an object named "2" can only be reached by its index. A name matches the first child
            // with that name. For example, "Canvas/ObjectPanel/0" gives ToggleBtn, the first child
            // made under ObjectPanel.
            t = int.TryParse(part, out int i) ? (i < level.Count ? level[i] : null) : level.FirstOrDefault(c => c.name == part);
            // A miss at any level ends the walk, so a bad middle part gives null rather than a
            // partial match.
            if (t == null) return null;
        }
        return t.gameObject;
    }

    /// <summary>Splits off the shortest run of leading words that names an object.</summary>
    static GameObject Target(string[] words, out string[] rest)
    {
        // Tries prefixes from one word upward, so the shortest prefix that names an object wins.
        // "type Canvas/Name DRONE 1" tests "Canvas/Name" first, finds it, and leaves rest as
        // ["DRONE", "1"].
        for (int n = 1; n <= words.Length; n++)
        {
            // Words are rejoined with single spaces, so a name containing a double space cannot be
            // matched, because Do drops empty entries.
            GameObject g = Find(string.Join(" ", words.Take(n)));
            if (g) { rest = words.Skip(n).ToArray(); return g; }
        }
        throw new ArgumentException("no object at " + string.Join(" ", words));
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same whatever the machine's locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Carries out one action; returns false for quit.</summary>
    public static bool Do(string line)
    {
        // Empty entries are removed, so runs of spaces between words count as one separator.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line returns before Engine.Frame, so it does not advance time.
        if (words.Length == 0) return true;
        // args holds every word after the verb. rest receives whatever Target leaves after the
        // object's name.
        string[] args = words.Skip(1).ToArray(), rest;
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "look":
                    // With no path, every root is printed in turn. With a path, only that subtree
                    // is printed.
                    Console.Write(args.Length == 0 ? string.Concat(Engine.Roots.Select(g => Look(g, 0))) : Look(Target(args, out _), 0));
                    break;
                case "click":
                    // Calls the Button's click handler directly with a fresh event, without going
                    // through any pointer raycast.
                    Target(args, out _).GetComponent<Button>().OnPointerClick(new PointerEventData());
                    break;
                case "drag":
                    // The last two words are the drop point. Everything before them is the path,
                    // so "drag A/B 100 200" drags A/B to (100, 200).
                    Drag(Target(args.SkipLast(2).ToArray(), out _), Number(args[^2]), Number(args[^1]));
                    break;
                case "pick":
                    Dropdown d = Target(args, out rest).GetComponent<Dropdown>();
                    // The option must match the remaining words exactly. For example, "pick PATH
                    // Add drone" selects the option whose text is "Add drone".
                    int index = d.options.FindIndex(o => o.text == string.Join(" ", rest));
                    if (index < 0) throw new ArgumentException("no option " + string.Join(" ", rest));
                    d.value = index;
                    break;
                case "slide":
                    Target(args, out rest).GetComponent<Slider>().value = Number(rest[0]);
                    break;
                case "type":
                    InputField field = Target(args, out rest).GetComponent<InputField>();
                    field.text = string.Join(" ", rest);
                    // Fires onEndEdit after setting the text, as a user finishing an edit would,
                    // so listeners on that event run.
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "key":
                    KeyCode key = Enum.Parse<KeyCode>(args[0], true);
                    Engine.keys.Add(key);
                    // The key stays in Engine.keys only for the run. The finally block removes it
                    // even when Run throws.
                    try { Engine.Run(Number(args[1])); }
                    finally { Engine.keys.Remove(key); }
                    break;
                case "wait":
                    Engine.Run(Number(args[0]));
                    break;
                case "message":
                    // The first word after the path names the method. All later words, joined with
                    // spaces, form its single string argument.
                    Target(args, out rest).SendMessage(rest[0], string.Join(" ", rest.Skip(1)));
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
        catch (Exception e)
        {
            // Any failure in an action is logged rather than thrown, and the frame below still
            // runs.
            UnityEngine.Debug.LogException(e);
        }
        // Every non-blank line advances exactly one frame, including quit-less failures and
        // unknown verbs.
        Engine.Frame();
        return true;
    }

    /// <summary>Begins a drag at the object, drags it to the point and drops it there.</summary>
    public static void Drag(GameObject g, float x, float y)
    {
        // The drag starts at the object's own transform position, not at a point given by the
        // caller.
        PointerEventData e = new PointerEventData { position = g.transform.position };
        // Engine.mousePosition is updated before each phase, so handlers that read it instead of
        // the event see the same point.
        Engine.mousePosition = e.position;
        foreach (IBeginDragHandler h in g.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
        e.position = new Vector2(x, y);
        Engine.mousePosition = e.position;
        // OnDrag is called once, with the final point only. Handlers see a single jump rather than
        // a path.
        foreach (IDragHandler h in g.GetComponents<IDragHandler>()) h.OnDrag(e);
        foreach (IEndDragHandler h in g.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
    }

    /// <summary>
    /// White is left out so that plain graphics add nothing to the line. The test relies on
    /// Color.ToString giving "#FFFFFF" for white.
    /// </summary>
    static string Colour(Graphic g) => g.color.ToString() == "#FFFFFF" ? "" : " " + g.color;

    /// <summary>The subtree, one object a line: its name, its position and what a user sees of it.</summary>
    public static string Look(GameObject g, int depth)
    {
        // Each depth level indents by two spaces. Inactive objects are still listed, marked
        // "(inactive)".
        StringBuilder s = new StringBuilder(new string(' ', depth * 2) + g.name + (g.activeSelf ? "" : " (inactive)"));
        Transform t = g.transform;
        // UI objects show only x and y. Other transforms show all three coordinates.
        if (t is RectTransform) s.Append(" at " + (Vector2)t.position);
        else
        {
            s.Append(" at " + t.position);
            // Rotation is printed only when w drops below 0.99999, that is, when the rotation
            // exceeds roughly 0.51°. A 1° turn about y gives w = cos 0.5° ≈ 0.99996, which is
            // printed.
            if (t.rotation.w < 0.99999f) s.Append(" rot " + t.rotation.eulerAngles);
            // Only the x scale is printed, so non-uniform scale shows as its x value alone.
            if (t.localScale != Vector3.one) s.Append(" scale " + t.localScale.x.ToString("0.###", CultureInfo.InvariantCulture));
        }
        // Components are described in the order GetComponents returns them, each adding its own
        // fragment to the line.
        foreach (Component c in g.GetComponents<Component>())
            s.Append(c switch
            {
                Text x => $" \"{x.text}\"" + Colour(x),
                TextMeshProUGUI x => $" \"{x.text}\"",
                Image x => Colour(x),
                InputField x => $" [{x.text}]",
                Dropdown x => $" {(x.options.Count > x.value ? x.options[x.value].text : "")} of ({string.Join(", ", x.options.Select(o => o.text))})",
                Slider x => " value " + x.value.ToString(CultureInfo.InvariantCulture),
                Button x => x.interactable ? "" : " locked",
                Animator x => " animator" + (x.enabled ? "" : " (disabled)") + (x.state == "" ? "" : " " + x.state)
                    + string.Concat(x.bools.Select(b => $" {b.Key}={b.Value}")),
                Renderer x => string.Concat(x.sharedMaterial.vectors.Select(v => $" {v.Key}={v.Value}")),
                frame_count => " " + string.Join(" ", Engine.labels),
                DroneInfo x => $" info \"{x.name}\" mass {x.mass}",
                CommandUI x => $" target {x.GetTargetObj()} value {x.GetTargetVal()}",
                GroupUI x => $" members ({string.Join(", ", x.dList)})",
                DroneCamera x => x.ourDrone ? $" {(x.pickedMyDrone ? "following" : "aimed at")} drone {x.ourDrone.transform.GetSiblingIndex() + 1}" : "",
                _ => "",
            });
        s.AppendLine();
        // Recurses into every child, active or not, so the whole subtree is printed.
        for (int i = 0; i < t.childCount; i++) s.Append(Look(t.GetChild(i).gameObject, depth + 1));
        return s.ToString();
    }
}
