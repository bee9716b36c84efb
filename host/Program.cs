// The start: does the Unity engine's part for the game's scripts. It registers the three scenes
// (Scenes.cs), loads Splash and steps frames at a fixed rate (60 a second, or the rate that
// "--fps N" gives) while it reads one command a line from standard input:
//   wait S | tap | key NAME | click NAME | show | quit
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "--fps")
            Engine.FrameTime = 1f / int.Parse(args[1]);
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            if (!Run(line, Console.Out))
                break;
        }
        PlayerPrefs.Save();
    }

    /// <summary>Registers the scenes and loads the first one, as the engine does at launch.</summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Splash");
    }

    /// <summary>Carries out one typed command; false for quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        var parts = line.Trim().Split(' ', 2);
        switch (parts[0])
        {
            case "wait":
                Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                Engine.Tap();
                Engine.Step();
                break;
            case "key":
                Engine.Key(Enum.Parse<KeyCode>(parts[1], true));
                Engine.Step();
                break;
            case "click":
                if (Engine.Click(parts[1]))
                    Engine.Step();
                else
                    output.WriteLine("no active button " + parts[1]);
                break;
            case "show":
                Show(output);
                break;
            case "quit":
                return false;
            case "":
                break;
            default:
                output.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    /// <summary>The scene, each active Text (faded ones marked), each active Image that shows a sprite, and the active blade.</summary>
    static void Show(TextWriter output)
    {
        output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            output.WriteLine(Name(text) + ": " + text.text + (text.color.a == 0 ? " (faded)" : ""));
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.sprite != null))
            output.WriteLine(Name(image) + ": [" + image.sprite.name + "]");
        if (App.Knife.instance)
        {
            var blade = App.Knife.instance.knifes.FirstOrDefault(k => k.activeInHierarchy);
            if (blade != null)
                output.WriteLine("blade: " + blade.name + " " + blade.GetComponent<MeshRenderer>().sharedMaterial.name);
        }
    }

    static string Name(Component c) => (c.transform.parent == null ? "" : c.transform.parent.name + "/") + c.name;
}
