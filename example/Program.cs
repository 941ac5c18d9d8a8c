// The example host: it does the Unity player's part for the game. It builds each scene from the
// game's own components (Scenes.cs), gives the Resources stand-in the game's prefabs, runs frames,
// turns typed commands into input and prints what is on screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        Host.DataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? System.IO.Path.Combine(Environment.CurrentDirectory, "rundata");
        Scenes.Setup();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : Scenes.First);
        Host.Step(FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            try { Console.WriteLine(Run(words)); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
        // Leaving, by quit or at the end of input, is the player's quit: every object gets OnApplicationQuit.
        Application.Quit();
        return 0;
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public static string Run(string[] words)
    {
        switch (words[0])
        {
            case "frames":
                Frames(int.Parse(words[1]));
                return "ran " + words[1] + " frames";
            case "tap":
                Press();
                Release();
                return "tapped";
            case "press":
                Press();
                return "pressed";
            case "release":
                Release();
                return "released";
            case "click":
                return Click(string.Join(" ", words.Skip(1)));
            case "type":
                return Type(words[1], string.Join(" ", words.Skip(2)));
            case "pick":
                return Pick(words[1], int.Parse(words[2]));
            case "key":
                Host.Key(Enum.Parse<KeyCode>(words[1]));
                Host.Step(FrameTime);
                return "pressed key " + words[1];
            case "call":
                return Call(words[1], words.Skip(2).ToArray());
            case "show":
                return Show();
        }
        return "unknown command: " + words[0];
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Step(FrameTime);
    }

    static Vector2 Centre => new Vector2(Screen.width / 2f, Screen.height / 2f);

    static void Press()
    {
        Host.Touch(Centre, TouchPhase.Began);
        Host.MouseButton(0, true);
        Host.AnyKeyDown();
        Host.Step(FrameTime);
    }

    static void Release()
    {
        Host.Touch(Centre, TouchPhase.Ended);
        Host.MouseButton(0, false);
        Host.Step(FrameTime);
    }

    /// <summary>Invokes the Button on the active object of that name, as a player's tap would.</summary>
    public static string Click(string name)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name && b.gameObject.activeInHierarchy);
        if (button == null) return "no active button " + name;
        if (!button.IsInteractable()) return "button " + name + " can't be pressed";
        button.onClick.Invoke();
        Host.Step(FrameTime);
        return "clicked " + name;
    }

    /// <summary>The active component T on the object of that name, or beside a text that reads so (its label).</summary>
    static T Active<T>(string name) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && (c.gameObject.name == name
            || c.transform.parent != null && c.transform.parent.GetComponentsInChildren<TMP_Text>().Any(t => t.text == name)));

    /// <summary>Types text into an input field and ends the edit, as a player would.</summary>
    public static string Type(string name, string text)
    {
        TMP_InputField field = Active<TMP_InputField>(name);
        if (field == null) return "no active input field " + name;
        field.text = text;
        field.onEndEdit.Invoke(text);
        Host.Step(FrameTime);
        return "typed " + text + " into " + name;
    }

    /// <summary>Picks the entry of that index in a dropdown.</summary>
    public static string Pick(string name, int index)
    {
        TMP_Dropdown dropdown = Active<TMP_Dropdown>(name);
        if (dropdown == null) return "no active dropdown " + name;
        dropdown.value = index;
        Host.Step(FrameTime);
        return "picked " + index + " in " + name;
    }

    /// <summary>
    /// What a button wired to that public method in the scene does: a public instance method of a component in the
    /// scene, with no argument or one int, float, string or bool (optional ones left at their defaults).
    /// </summary>
    public static string Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        Type type = typeof(Gameplay).Assembly.GetType(target.Substring(0, dot));
        if (type == null || !typeof(Component).IsAssignableFrom(type)) return "no component type " + target.Substring(0, dot);
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == target.Substring(dot + 1)
            && m.GetParameters().Count(p => !p.IsOptional) == args.Length && m.GetParameters().Take(args.Length).All(p => Wired.Contains(p.ParameterType)));
        if (args.Length > 1 || method == null) return "no button can call " + string.Join(" ", new[] { target }.Concat(args));
        object instance = UnityEngine.Object.FindObjectOfType(type);
        if (instance == null) return "no " + type.Name + " in the scene";
        object[] values = method.GetParameters().Select((p, i) => i < args.Length ? System.Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        object result = method.Invoke(instance, values);
        Host.Step(FrameTime);
        return "called " + target + (result != null ? " -> " + result : "");
    }

    /// <summary>The argument types that a button's event can pass.</summary>
    static readonly Type[] Wired = { typeof(int), typeof(float), typeof(string), typeof(bool) };

    /// <summary>The scene's name and the active objects' texts.</summary>
    public static string Show()
    {
        var lines = new System.Collections.Generic.List<string> { "scene: " + SceneManager.GetActiveScene().name };
        foreach (TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)) lines.Add(t.gameObject.name + ": " + t.text);
        foreach (TMP_InputField t in UnityEngine.Object.FindObjectsOfType<TMP_InputField>())
            if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)) lines.Add(t.gameObject.name + ": " + t.text);
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)) lines.Add(t.gameObject.name + ": " + t.text);
        return string.Join(Environment.NewLine, lines);
    }
}
