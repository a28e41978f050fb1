/*
 * Runs the game from text commands. Start gives PlayerLoop the scene and prefab builders, loads
 * the first scene and steps once. Execute then splits each line, hands it to Run, and steps the
 * loop again for most commands. Objects are named by slash-separated hierarchy paths. Find
 * resolves them through GameObject.Find or Matches, and a trailing "#N" picks among objects that
 * share a path. Click, Press and Invoke act on components directly, while Tree and Show print the
 * hierarchy and the values of texts, inputs, toggles and sliders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Starts the game at its first scene and runs the typed commands that stand for a player's touches and keys.</summary>
public class Host
{
    public const string FirstScene = "Login";

    public void Start()
    {
        // Both builders are handed over before Start, which is given only a scene name.
        // Prefabs.Build gives null for any path missing from its table.
        PlayerLoop.SceneBuilder = Scenes.Build;
        PlayerLoop.PrefabBuilder = Prefabs.Build;
        PlayerLoop.Start(FirstScene);
        PlayerLoop.Step();
    }

    /// <summary>Runs one command line; gives what it prints, or null for quit.</summary>
    public string Execute(string line)
    {
        // Splits into at most three words: the command, a first argument and the rest of the line
        // kept whole. So in "type Path my name", w[2] is "my name". RemoveEmptyEntries drops runs
        // of spaces between the first two words.
        string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank or whitespace-only line prints nothing and does not step the loop.
        if (w.Length == 0) return "";
        try
        {
            string reply = Run(w);
            // quit, wait, show, tree and scene return without a further step. Every other command,
            // even an unknown one, is followed by exactly one PlayerLoop.Step.
            if (w[0] != "quit" && w[0] != "wait" && w[0] != "show" && w[0] != "tree" && w[0] != "scene") PlayerLoop.Step();
            return reply;
        }
        catch (Exception e)
        {
            // Any exception lands here, such as a missing path, a bad number or a failed parse.
            // The Step above is then skipped as well.
            return "error: " + e.Message;
        }
    }

    /// <summary>
    /// Returns null only for quit, which Program takes as the end of input.
    /// </summary>
    string Run(string[] w)
    {
        string action;
        switch (w[0])
        {
            case "quit": return null;
            case "scene": return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            // A missing argument makes w[1] throw, and Execute reports that as an error.
            case "wait": PlayerLoop.RunFor(float.Parse(w[1])); return "";
            // With a path, prints that object's subtree. Without one, it joins the trees of every
            // root from PlayerLoop.Roots.
            case "tree": return (w.Length > 1 ? Tree(Find(Rest(w)).transform, 0) : string.Concat(PlayerLoop.Roots().Select(r => Tree(r.transform, 0)))).TrimEnd();
            case "show": return Show(Find(Rest(w)));
            case "click": return Click(Find(Rest(w)));
            case "type":
                // The path is only w[1], so it cannot contain spaces, while the text may. With no
                // text the field is cleared.
                Find(w[1]).GetComponent<InputField>().text = w.Length > 2 ? w[2] : "";
                return "";
            // w[2] is split once into a method name and at most one argument: "invoke X SetLevel
            // 3" gives call = {"SetLevel", "3"}.
            case "invoke": return Invoke(Find(w[1]), w[2].Split(new[] { ' ' }, 2));
            // KeyCode names parse case-insensitively. The key is held only when the third word is
            // "down"; any other word releases it.
            case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w[2] == "down"); return "";
            // Last takes the final word as the action, so this path may contain spaces.
            case "mouse": Input.Mouse(Find(Last(w, out action)), action); return "";
            case "press": return Press(Find(Last(w, out action)), action == "down");
            case "touch": Physics2D.Touch(Find(w[1]), Find(w[2])); return "";
            case "leave": Physics2D.Leave(Find(w[1]), Find(w[2])); return "";
            case "peer":
                // Takes the host from the URL HttpUrls gives for an empty path, with the port plus
                // one: a server on 8080 puts the peer on 8081.
                var server = new Uri(HttpUrls.GetURL(""));
                return PeerCommand.Run(w[1], server.Host, server.Port + 1);
            default: return "unknown command: " + w[0];
        }
    }

    /// <summary>
    /// Joins the argument words back with single spaces, so a path split by Execute becomes whole
    /// again.
    /// </summary>
    static string Rest(string[] w) { return string.Join(" ", w.Skip(1)); }

    /// <summary>The path before the last word, which is the action.</summary>
    static string Last(string[] w, out string action)
    {
        string rest = Rest(w);
        // With no space, LastIndexOf gives -1 and Substring(0, -1) throws. So a path with no
        // action word ends as an error reply.
        int space = rest.LastIndexOf(' ');
        action = rest.Substring(space + 1);
        return rest.Substring(0, space);
    }

    /// <summary>The active object at a path (the first, where an inactive one of that name comes before it); "PATH#N" is the Nth
    /// (from 0) of the active objects sharing that path.</summary>
    static GameObject Find(string path)
    {
        // "#N" counts only when "#" is past position 0 and N parses as an int; otherwise "#" is
        // part of the path. "List/Item#2" is the third active match and throws if only two exist.
        int hash = path.LastIndexOf('#'), n;
        // Without an index, GameObject.Find is tried first, and the first of Matches is used only
        // when it returns null.
        GameObject go = hash > 0 && int.TryParse(path.Substring(hash + 1), out n)
            ? Matches(path.Substring(0, hash)).ElementAtOrDefault(n)?.gameObject : GameObject.Find(path) ?? Matches(path).FirstOrDefault()?.gameObject;
        // Callers always get a non-null object or this exception.
        if (go == null) throw new ArgumentException("no active object at " + path);
        return go;
    }

    static IEnumerable<Transform> Matches(string path)
    {
        string[] parts = path.Split('/');
        // A one-part path matches that name at any depth, while a longer one must start at a root.
        // FindObjectsOfType skips inactive objects.
        IEnumerable<Transform> found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == parts[0] && (parts.Length == 1 || t.parent == null));
        foreach (string part in parts.Skip(1))
            found = found.SelectMany(t => t.Cast<Transform>().Where(c => c.name == part && c.gameObject.activeInHierarchy));
        return found;
    }

    static string Click(GameObject go)
    {
        // Calls onClick on every interactable Button and flips every interactable Toggle directly,
        // without the EventSystem.
        foreach (Button button in go.GetComponents<Button>())
            if (button.interactable) button.onClick.Invoke();
        foreach (Toggle toggle in go.GetComponents<Toggle>())
            if (toggle.interactable) toggle.isOn = !toggle.isOn;
        // A pointer down then up follows for any handlers, whether or not the Button or Toggle was
        // interactable.
        Press(go, true);
        return Press(go, false);
    }

    /// <summary>Holds a pointer down on the object (down) or lets it go (up): a held button.</summary>
    static string Press(GameObject go, bool down)
    {
        // The event data carries no position. Only this object's own components get the call, not
        // its parents or children.
        var data = new PointerEventData(EventSystem.current);
        if (down) foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        else foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        return "";
    }

    static string Invoke(GameObject go, string[] call)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            // Takes the first component with a public method of that name whose parameter count
            // equals the number of arguments given (0 or 1). Overloads are not told apart by type.
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == call[0] && x.GetParameters().Length == call.Length - 1);
            if (m == null) continue;
            // Every parameter is built from call[1]. Enums are parsed by name, case-sensitively,
            // and other types go through Convert.ChangeType, so "3" becomes 3 for an int.
            object[] args = m.GetParameters().Select(p => p.ParameterType.IsEnum
                ? Enum.Parse(p.ParameterType, call[1]) : Convert.ChangeType(call[1], p.ParameterType)).ToArray();
            object result = m.Invoke(c, args);
            // A void method gives null, and so an empty reply.
            return result == null ? "" : result.ToString();
        }
        return "no public method " + call[0] + " on " + go.name;
    }

    static string Tree(Transform t, int depth)
    {
        var sb = new StringBuilder();
        // Indents two spaces per level and lists every component but Transform. "(inactive)"
        // reflects only the object's own flag (activeSelf), not its parents'.
        sb.Append(' ', depth * 2).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (inactive)").Append(" [")
            .Append(string.Join(", ", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name)))
            .Append("]\n");
        foreach (Transform child in t) sb.Append(Tree(child, depth + 1));
        return depth == 0 ? sb.ToString().TrimEnd('\n') + "\n" : sb.ToString();
    }

    static string Show(GameObject go)
    {
        var sb = new StringBuilder();
        // The window status is printed only when the object has an HWindowBase.
        HWindowBase window = go.GetComponents<HWindowBase>().FirstOrDefault();
        sb.Append(go.name).Append(go.activeInHierarchy ? " active" : " inactive")
            .Append(window == null ? "" : " window " + window.windowStatus).Append(" [")
            .Append(string.Join(", ", go.GetComponents<Component>().Select(c => c.GetType().Name))).Append("]\n");
        // With default arguments this covers the object and its active children. Each line is
        // labelled "." or the child's own name, not its path.
        foreach (Component c in go.GetComponentsInChildren<Component>())
        {
            string path = c.transform == go.transform ? "." : c.transform.name;
            if (c is Text text) sb.Append("  ").Append(path).Append(" text: ").Append(text.text).Append('\n');
            else if (c is InputField input) sb.Append("  ").Append(path).Append(" input: ").Append(input.text).Append('\n');
            else if (c is Toggle toggle) sb.Append("  ").Append(path).Append(" toggle: ").Append(toggle.isOn ? "on" : "off").Append('\n');
            else if (c is Slider slider) sb.Append("  ").Append(path).Append(" slider: ").Append(slider.value).Append('\n');
        }
        return sb.ToString().TrimEnd('\n');
    }
}
