/*
 * Drives the game from text commands. Start resets the engine, loads saved prefs, fixes the device
 * model and a 1080 by 1920 screen, then has Scene build the objects. Command turns each line into
 * frames of input: every Frame call sets one frame of touches or mouse state through
 * Input.SetFrame and then advances the engine once. A press skips the input path and calls a
 * controller's public method by reflection, while show walks the live object trees into text.
 * MouseOn is the one state kept between commands, and it decides whether frames carry a finger or
 * the mouse.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part on the stand-in engine: builds the scene, runs the frames and passes the
/// player's taps, drags, typing and button presses, one command a line.
/// </summary>
public static class Host
{
    /// <summary>
    /// Sixty engine frames make one second of play, so "wait 0.5" runs 30 frames.
    /// </summary>
    public const int FramesPerSecond = 60;

    /// <summary>
    /// Cleared by Start and set by the "mouse" command; while it is true, Frame sends mouse buttons
    /// and never a touch.
    /// </summary>
    static bool MouseOn;

    public static void Start(string PrefsPath, string DeviceModel)
    {
        Engine.Reset();
        PlayerPrefs.Load(PrefsPath);
        SystemInfo.deviceModel = DeviceModel;
        // This is a portrait screen, and the x of 540 that Scene gives Sourcerect is its
        // horizontal middle.
        Screen.width = 1080;
        Screen.height = 1920;
        MouseOn = false;
        // Build runs last, so the scene is made after the prefs, device model and screen size are
        // in place.
        Scene.Build();
    }

    /// <summary>
    /// Runs one command; false once the player quits.
    /// </summary>
    public static bool Command(string Line)
    {
        // Runs of spaces collapse, so "tap  10   20" reads as "tap 10 20"; a blank line gives no
        // words and does nothing.
        string[] Words = Line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (Words.Length == 0)
            return true;

        switch (Words[0])
        {
            // Returning false ends the read loop in Program.Main.
            case "quit":
                return false;

            case "wait":
                // Seconds times 60, rounded: "wait 1.25" gives 75 frames and "wait 0.001" gives
                // none. No finger is down, and with the mouse on it rests at the origin with no
                // button change.
                int Frames = (int)Math.Round(Number(Words[1]) * FramesPerSecond);
                for (int i = 0; i < Frames; i++)
                    Frame(null, TouchPhase.Moved, false, false);
                break;

            case "tap":
                Vector2 Point = new Vector2(Number(Words[1]), Number(Words[2]));
                // A tap is two frames, landing and then lifting; with the mouse on, the same
                // frames carry button down and then button up.
                Frame(Point, TouchPhase.Began, true, false);
                Frame(Point, TouchPhase.Ended, false, true);
                break;

            case "cancel":
                Vector2 Cancelled = new Vector2(Number(Words[1]), Number(Words[2]));
                // Neither frame sets a mouse flag, so with the mouse on a cancel only moves the
                // pointer.
                Frame(Cancelled, TouchPhase.Began, false, false);
                Frame(Cancelled, TouchPhase.Canceled, false, false);
                break;

            case "drag":
                Vector2 From = new Vector2(Number(Words[1]), Number(Words[2]));
                Vector2 To = new Vector2(Number(Words[3]), Number(Words[4]));
                Frame(From, TouchPhase.Began, true, false);
                // The tenth step lands exactly on To, so "drag 0 0 100 0" passes x 10, 20 … 100
                // and lifts at 100, twelve frames in all.
                for (int i = 1; i <= 10; i++)
                {
                    Vector2 Along = From + (To - From) * (i / 10f);
                    Frame(Along, TouchPhase.Moved, false, false);
                }
                Frame(To, TouchPhase.Ended, false, true);
                break;

            case "mouse":
                // Any word but "on" turns the mouse off, and ControllerInput is given the same
                // mode.
                MouseOn = Words[1] == "on";
                Controller<ControllerInput>().MouseEnabled = MouseOn;
                break;

            case "press":
                // An optional third word is parsed as an int and passed as the method's single
                // argument.
                Press(Words[1], Words.Length > 2 ? (int?)int.Parse(Words[2]) : null);
                break;

            case "type":
                // The rest of the line, spaces kept, goes into the name field while the keyboard shows.
                string Typed = Line.TrimStart();
                // "type " is five characters, so "type Ann" writes "Ann" and a bare "type" clears
                // the field.
                Controller<ControllerUI>().PopUpCenterInputFieldObj.GetComponent<InputField>().text = Typed.Length > 5 ? Typed.Substring(5) : string.Empty;
                TouchScreenKeyboard.visible = true;
                break;

            case "show":
                // Substring(5) drops "show " so the rest names the object; a bare "show" lists
                // every live tree.
                Console.Write(Show(Words.Length > 1 ? Line.Trim().Substring(5) : null));
                break;

            default:
                Console.WriteLine("unknown command: " + Words[0]);
                break;
        }
        return true;
    }

    // One frame of input: a finger in the given phase at the point, or the mouse there while it is on.
    static void Frame(Vector2? Point, TouchPhase Phase, bool MouseDown, bool MouseUp)
    {
        Vector2 At = Point ?? Vector2.zero;
        // Mouse mode sends no touches but passes the button flags; touch mode drops the flags and
        // sends finger 0 only when there is a point.
        if (MouseOn)
            Input.SetFrame(new Touch[0], MouseDown, MouseUp, At);
        else if (Point.HasValue)
            Input.SetFrame(new Touch[] { new Touch { fingerId = 0, position = At, phase = Phase } }, false, false, Vector3.zero);
        else
            Input.SetFrame(new Touch[0], false, false, Vector3.zero);
        Engine.Frame();
    }

    // A button calls the public method of the controller that has it, as the scene's buttons do.
    static void Press(string MethodName, int? Argument)
    {
        TouchScreenKeyboard.visible = false;
        // The first controller in this order that declares the name wins, so ControllerUI's method
        // is reached before any other controller's.
        foreach (MonoBehaviour Script in new MonoBehaviour[] { Controller<ControllerUI>(), Controller<ControllerGame>(), Controller<ControllerMap>(), Controller<ControllerInput>(), Controller<ControllerMsg>() })
        {
            // DeclaredOnly keeps the search to methods written in the controller class itself, not
            // ones it inherits.
            MethodInfo Method = Script.GetType().GetMethod(MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (Method != null)
            {
                // A null argument list calls a parameterless method; with a number the method must
                // take one int.
                Method.Invoke(Script, Argument.HasValue ? new object[] { Argument.Value } : null);
                return;
            }
        }
        Console.WriteLine("no button: " + MethodName);
    }

    static T Controller<T>() where T : MonoBehaviour
    {
        // Scene names each controller's object after its class, which is what this lookup by type
        // name finds.
        return GameObject.Find(typeof(T).Name).GetComponent<T>();
    }

    /// <summary>
    /// Each live object, or the one named and those under it, with its world position and what it shows.
    /// </summary>
    public static string Show(string Name)
    {
        StringBuilder Out = new StringBuilder();
        foreach (GameObject Root in Engine.Roots())
        {
            if (Name == null)
                ShowTree(Root, 0, Out);
            else
                FindAndShow(Root, Name, Out);
        }
        return Out.ToString();
    }

    static void FindAndShow(GameObject Obj, string Name, StringBuilder Out)
    {
        // An inactive object hides its whole subtree, matches included; a nested match prints only
        // inside its ancestor's tree.
        if (!Obj.activeInHierarchy)
            return;
        if (Obj.name == Name)
        {
            ShowTree(Obj, 0, Out);
            return;
        }
        for (int i = 0; i < Obj.transform.childCount; i++)
            FindAndShow(Obj.transform.GetChild(i).gameObject, Name, Out);
    }

    static void ShowTree(GameObject Obj, int Depth, StringBuilder Out)
    {
        if (!Obj.activeInHierarchy)
            return;
        Vector3 P = Obj.transform.position;
        // Two spaces of indent per depth, then the world position in invariant form with at most
        // two decimals, such as (0, 12.5, -1).
        Out.Append(new string(' ', Depth * 2)).Append(Obj.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", P.x, P.y, P.z));
        foreach (Component Part in Obj.GetComponents<Component>())
        {
            if (Part is Text)
                Out.Append(" text=\"").Append(((Text)Part).text).Append('"');
            if (Part is InputField)
                Out.Append(" input=\"").Append(((InputField)Part).text).Append('"');
            if (Part is Image)
            {
                // A set override sprite is what the Image shows, so it wins over the base sprite.
                Sprite Shown = ((Image)Part).overrideSprite ?? ((Image)Part).sprite;
                Out.Append(" sprite=").Append(Shown == null ? "none" : Shown.name);
            }
            if (Part is Renderer && ((Renderer)Part).material != null)
                Out.Append(" material=").Append(((Renderer)Part).material.name);
            if (Part is Animator)
                Out.Append(" anim=").Append(((Animator)Part).CurrentState).Append(((Animator)Part).enabled ? string.Empty : "(off)");
            if (Part is AudioSource && ((AudioSource)Part).isPlaying)
                Out.Append(" playing=").Append(((AudioSource)Part).clip.name).Append(string.Format(CultureInfo.InvariantCulture, " volume={0:0.##}", ((AudioSource)Part).volume));
            if (Part is Camera)
                Out.Append(string.Format(CultureInfo.InvariantCulture, " size={0:0.##}", ((Camera)Part).orthographicSize));
            if (Part is BoxCollider)
                Out.Append(" collider=").Append(((BoxCollider)Part).enabled ? "on" : "off");
        }
        Out.Append('\n');
        for (int i = 0; i < Obj.transform.childCount; i++)
            ShowTree(Obj.transform.GetChild(i).gameObject, Depth + 1, Out);
    }

    static float Number(string Word)
    {
        // Invariant culture reads "0.5" the same way on any machine locale.
        return float.Parse(Word, CultureInfo.InvariantCulture);
    }
}
