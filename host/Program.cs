/*
 * Runs the game from the console. Main seeds the random numbers and calls Start, which loads the
 * data tables, registers the scenes, opens main_menu and runs one EngineLoop frame. Each line from
 * standard input then goes through Run until quit, the end of input or EngineLoop.QuitRequested.
 * Run splits off the command word, finds target objects through EngineLoop.FindPath, and hands the
 * work to EngineLoop (click, hover, key, wait) or to the helpers Show, Call and Type. Any
 * exception becomes a one-line error reply, so a bad command does not end the session.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's part of running the game. It registers the scenes, loads the title
/// screen and reads console commands (show, click, hover, call, type, key, wait, quit) from
/// standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // As Unity does, a new program draws other random numbers than the last one.
        UnityEngine.Random.InitState(Environment.TickCount);
        Start();
        string line;
        // The loop also stops when the game asks to quit between commands, or when standard input
        // closes and ReadLine returns null.
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // quit is matched here rather than in Run, so it leaves the loop without printing a
            // reply.
            if (line.Trim() == "quit")
                break;
            Console.WriteLine(Run(line));
        }
    }

    /// <summary>
    /// Loads the data tables, registers the scenes and loads the title screen, then runs one frame.
    /// </summary>
    public static void Start()
    {
        ReadXml.Loading();
        Scenes.Register();
        SceneManager.LoadScene("main_menu");
        EngineLoop.Frame();
    }

    /// <summary>
    /// Runs one console command and returns what it prints.
    /// </summary>
    public static string Run(string line)
    {
        // A count of 2 keeps everything after the first word together: "type Menu/Input hello
        // world" gives "type" and "Menu/Input hello world".
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string rest = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                case "show":
                    return Show(rest);
                case "click":
                    EngineLoop.Click(Find(rest));
                    return "clicked " + rest;
                case "hover":
                    EngineLoop.Hover(Find(rest));
                    return "hovered " + rest;
                case "call":
                    return Call(rest);
                case "type":
                    return Type(rest);
                case "key":
                    // Enum.Parse is case-sensitive here and throws on an unknown key name. The
                    // catch below turns that into an error reply.
                    EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                    EngineLoop.Frame();
                    return "pressed " + rest;
                case "wait":
                    // The invariant culture makes "0.5" parse the same under any system locale.
                    EngineLoop.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    return "waited " + rest + " s";
                default:
                    return "commands: show [path], click <path>, hover <path>, call <path> <Component>.<method> [args], type <path> <text>, key <KeyCode>, wait <seconds>, quit";
            }
        }
        catch (Exception e)
        {
            // Reflection wraps exceptions from invoked methods in TargetInvocationException, so
            // the inner exception's message is shown instead of the wrapper's.
            return "error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message;
        }
    }

    /// <summary>
    /// Turns a missing object into an exception, so every command that needs a target replies
    /// "error: no object at &lt;path&gt;".
    /// </summary>
    static GameObject Find(string path)
    {
        GameObject go = EngineLoop.FindPath(path);
        if (go == null)
            throw new ArgumentException("no object at " + path);
        return go;
    }

    static string Show(string path)
    {
        var lines = new System.Text.StringBuilder();
        // With no path every root is listed. Each root's own name serves as its path, so
        // indentation starts at zero.
        if (path.Length == 0)
            foreach (GameObject root in EngineLoop.Roots())
                Show(root, root.name, lines);
        else
            Show(Find(path), path, lines);
        return lines.ToString().TrimEnd();
    }

    static void Show(GameObject go, string path, System.Text.StringBuilder lines)
    {
        // An inactive object is left out together with its whole subtree, even where children are
        // active themselves.
        if (!go.activeSelf)
            return;
        // The indent is two spaces per '/' in the path, so "Canvas/Panel/Button" is indented four
        // spaces.
        lines.AppendLine(new string(' ', 2 * path.Count(c => c == '/')) + EngineLoop.Describe(go));
        foreach (Transform child in go.transform)
            Show(child.gameObject, path + "/" + child.name, lines);
    }

    /// <summary>
    /// call path Component.method args: calls a public method as a button wired in the inspector
    /// would, with the words after it as its arguments.
    /// </summary>
    static string Call(string rest)
    {
        // words[0] is the path, words[1] the Component.method pair and the rest the arguments.
        // Because the split is on every space, neither the path nor an argument can contain a
        // space.
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject go = Find(words[0]);
        string[] target = words[1].Split('.');
        // Only the short type name is compared, and the first matching component on the object is
        // taken.
        Component component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == target[0]);
        if (component == null)
            throw new ArgumentException(words[0] + " has no " + target[0]);
        string[] args = words.Skip(2).ToArray();
        // Takes the first public instance method with that name whose required parameters number
        // at most the given words and whose total parameters number at least that many. For
        // example, Set(int a, int b = 0) accepts one or two words.
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        if (method == null)
            throw new ArgumentException(target[0] + " has no public " + target[1] + " taking " + args.Length + " arguments");
        // Each word is converted to its parameter's type: enums by name, everything else by
        // Convert.ChangeType in the invariant culture ("1.5" to float). Parameters beyond the
        // given words take their default values.
        object[] values = method.GetParameters().Select((p, i) => i < args.Length
            ? (p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture))
            : p.DefaultValue).ToArray();
        object result = null;
        // The call runs as an action inside EngineLoop.Frame. An exception from the method is
        // rethrown through ExceptionDispatchInfo rather than wrapped, so Run shows the method's
        // own message.
        EngineLoop.Frame(() =>
        {
            try { result = method.Invoke(component, values); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        });
        // A void method gives null, so a value is printed only when one is returned, e.g. "called
        // Shop.Buy -> True".
        return "called " + words[1] + (result != null ? " -> " + result : "");
    }

    static string Type(string rest)
    {
        // Only the first space separates the path from the text, so the text may contain spaces.
        // With no text, the field is set to an empty string.
        string[] words = rest.Split(' ', 2);
        GameObject go = Find(words[0]);
        string text = words.Length > 1 ? words[1] : "";
        // An InputField on the object is preferred; otherwise the object's Text component is set
        // directly.
        InputField field = go.GetComponents<InputField>().FirstOrDefault();
        if (field != null)
            field.text = text;
        else
            go.GetComponent<Text>().text = text;
        // As with key and call, one frame runs after the change before the reply is returned.
        EngineLoop.Frame();
        return "typed " + text;
    }
}
