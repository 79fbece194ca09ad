// The start: plays the Unity player's part. It builds level 0, "Game", runs frames of 1/60 s and
// reads one command a line from standard input (see the README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

using UnityEngine;
using UnityEngine.UI;

public static class Host {

    /// <summary>
    /// The length of one frame; "wait S" turns seconds into frames with it, so wait 0.5 gives 0.5 /
    /// (1/60) = 30 frames.
    /// </summary>
    const float FRAME = 1.0f / 60.0f;

    /// <summary>Starts the game as a new process would, with the prefs kept in prefsFile.</summary>
    public static void Start(string prefsFile) {
        Player.Reset();
        PlayerPrefs.Open(prefsFile);
        // This 720 by 1280 screen is the space GameScene's pause-button rect is laid out in.
        Screen.width = 720;
        Screen.height = 1280;
        SystemInfo.operatingSystem = "Android OS 8.0.0 / API-26 (OPR6.170623.013)";
        SystemInfo.processorCount = 8;
        SystemInfo.systemMemorySize = 3072;
        Debug.isDebugBuild = true;
        // Must come before LoadLevel, because GameScene.Build looks this layer up by name for the
        // building and the punch mask.
        LayerMask.AddLayer("Building");
        Player.levels = new[] { "Game" };
        Player.levelBuilder = GameScene.Build;
        Player.LoadLevel("Game");
        Frames(1);
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public static bool Run(string line) {
        Console.WriteLine("> " + line);
        // Empty entries are dropped, so repeated spaces do not shift the arguments; a blank line
        // leaves the array empty and reaches the help text.
        string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try {
            switch (a.Length > 0 ? a[0] : "") {
                case "frames": Frames(int.Parse(a[1])); break;
                // Seconds are rounded to whole frames: wait 0.01 gives 0.6, which rounds to 1
                // frame.
                case "wait": Frames((int)Math.Round(float.Parse(a[1], CultureInfo.InvariantCulture) / FRAME)); break;
                case "tap": Touch(a, 1, TouchPhase.Began, TouchPhase.Ended); break;
                // Three frames: Began at the first point (words 1 and 2), then Moved and Ended at
                // the second point (words 3 and 4).
                case "swipe": Touch(a, 1, TouchPhase.Began); Touch(a, 3, TouchPhase.Moved, TouchPhase.Ended); break;
                case "key":
                    // Key names match regardless of case, and an unknown name throws
                    // ArgumentException, caught below; the key frame carries no touches.
                    Player.SetInput(new Touch[0], (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
                    Frames(1);
                    break;
                case "press": Press(a[1], a.Length > 2 ? a[2] : null); break;
                case "answer": AndroidPopUp.Answer(a[1]); break;
                case "focus": Player.Focus(bool.Parse(a[1])); break;
                case "screen": PrintScreen(); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("commands: frames N, wait S, tap X Y, swipe X1 Y1 X2 Y2, key NAME, press Type.Method [arg], answer WORD, focus true|false, screen, quit"); break;
            }
        } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
            Console.WriteLine("bad command: " + e.Message);
        }
        // Checked after every command, bad ones included, so a quit request is handled at once and
        // Player.Quit runs from here.
        if (!Player.quitRequested) {
            return true;
        }
        Player.Quit();
        return false;
    }

    static void Frames(int count) {
        for (int i = 0; i < count; i++) {
            Player.Frame(FRAME);
        }
    }

    /// <summary>One frame per phase, at the point given by the command's numbers from index i.</summary>
    static void Touch(string[] a, int i, params TouchPhase[] phases) {
        // Invariant culture makes "1.5" parse the same whatever the machine's locale.
        Vector2 position = new Vector2(float.Parse(a[i], CultureInfo.InvariantCulture), float.Parse(a[i + 1], CultureInfo.InvariantCulture));
        foreach (TouchPhase phase in phases) {
            // Each phase gets its own frame, always as finger 0 at the same position.
            Player.SetInput(new[] { new Touch { fingerId = 0, position = position, phase = phase } });
            Frames(1);
        }
    }

    /// <summary>A button's click: the named public method on the scene's component of that type.</summary>
    static void Press(string target, string arg) {
        string[] name = target.Split('.');
        // The type is matched by simple name across two assemblies, and the first match wins;
        // "Interface.Foo" splits into type Interface and method Foo.
        Type type = new[] { typeof(Interface).Assembly, typeof(GestureRecognizer).Assembly }.SelectMany(x => x.GetTypes()).FirstOrDefault(t => t.Name == name[0]);
        UnityEngine.Object component = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        // The method is chosen by name and by parameter count, 0 without arg and 1 with it; no
        // dot, an unknown type or no live object of that type each leave method null.
        MethodInfo method = !component || name.Length < 2 ? null : type.GetMethods().FirstOrDefault(m => m.Name == name[1] && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null) {
            Console.WriteLine("nothing to press: " + target);
            return;
        }
        try {
            // The argument is converted to the parameter's type, so "3" becomes an int; a
            // FormatException from that conversion reaches Run's handler.
            method.Invoke(component, arg == null ? null : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
        } catch (TargetInvocationException e) {
            // Exceptions thrown inside the method are logged rather than passed on, so the host
            // keeps reading commands.
            Debug.LogError(e.InnerException);
        }
    }

    /// <summary>What the player sees: each active canvas with its visible widgets, and the sky.</summary>
    static void PrintScreen() {
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>()) {
            Console.WriteLine("[" + canvas.name + "]");
            PrintWidgets(canvas.transform, "  ");
        }
        Console.WriteLine("[world] monster at " + Monster.instance.transform.position + ", sky " + GameCamera.instance.m_Camera.backgroundColor);
    }

    static void PrintWidgets(Transform parent, string indent) {
        foreach (Transform child in parent) {
            GameObject go = child.gameObject;
            // An inactive object is skipped together with its whole subtree; a nested canvas is
            // skipped because FindObjectsOfType lists it as its own section.
            if (!go.activeSelf || go.GetComponent<Canvas>()) {
                continue;
            }
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            Button button = go.GetComponent<Button>();
            Slider slider = go.GetComponent<Slider>();
            MonsterMesh monster = go.GetComponent<MonsterMesh>();
            // A monster mesh is shown as one line with its body's material colour, and its
            // children are not walked.
            if (monster) {
                Console.WriteLine(indent + "monster " + go.name + " " + monster.GetComponentInChildren<SkinnedMeshRenderer>().material.color);
                continue;
            }
            // The checks run button, slider, text, image, effect in that order, so a button's own
            // Image shows only as its sprite, and each object prints on one line at most.
            if (button) {
                Console.WriteLine(indent + "button " + go.name + (button.interactable ? "" : " (disabled)") + (image && image.sprite ? " [" + image.sprite + "]" : ""));
            } else if (slider) {
                Console.WriteLine(indent + "slider " + go.name + " " + slider.value.ToString("0.0", CultureInfo.InvariantCulture) + "/" + slider.maxValue);
            } else if (text && text.enabled) {
                Console.WriteLine(indent + go.name + ": " + text.text);
            } else if (image && image.enabled) {
                Console.WriteLine(indent + "image " + go.name + (image.sprite ? " [" + image.sprite + "]" : "") + " " + image.color);
            } else if (go.GetComponent<ParticleSystem>()) {
                Console.WriteLine(indent + "effect " + go.name);
            } else if (child.childCount > 0) {
                Console.WriteLine(indent + go.name);
            }
            // Children are walked under every object, printed or not, so the shop's Price label
            // appears indented under Buy.
            PrintWidgets(child, indent + "  ");
        }
    }
}

public static class Program {

    public static void Main(string[] args) {
        // Without an argument, the prefs file is "game.prefs" in the working directory.
        Host.Start(args.Length > 0 ? args[0] : "game.prefs");
        string line;
        // At the end of input the loop stops and Player.Quit runs below; a quit command returns
        // early instead, because Run has already called Player.Quit.
        while ((line = Console.ReadLine()) != null) {
            if (!Host.Run(line)) {
                return;
            }
        }
        Player.Quit();
    }
}
