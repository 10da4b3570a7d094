/*
 * Drives the scripts from text commands. The constructor resets the writable static fields of the
 * scripts' assembly, reruns each static constructor, loads "main" and runs one idle frame. After
 * that, each Command line is split into words and dispatched by Run. Pointer commands move a
 * world-space cursor, and Frame turns that cursor into screen pixels through Camera.main. It hands
 * the result, with that frame's press and release edges, to Input and then steps the engine once.
 * Bad input is raised as CommandError and printed by Command, while any other exception passes to
 * the caller.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

/// One run of the game: a new session (engine, prefs and the scripts' static state cleared), the
/// scene "main" built and started, then the player's commands, each turned into mouse input and
/// frames. What the game prints goes to the output as it happens.
public class Game
{
    /// <summary>
    /// Frame counts are derived from this value: a drag moves over Fps / 2 frames and a move over
    /// Fps / 4. At 60 per second, a drag takes 30 frames and a move 15.
    /// </summary>
    const int Fps = EngineHost.FramesPerSecond;
    readonly Action<string> output;
    /// <summary>
    /// The cursor is in world units with z 0. It persists between commands, so move and up act from
    /// wherever the last command left it, and a new Game starts it at the origin.
    /// </summary>
    Vector3 mouse;

    public Game(Action<string> output)
    {
        this.output = output;
        EngineHost.Reset();
        EngineHost.Output = output;
        // Statics outlive a Game, so each one is reset here: value types to their default and
        // references to null. Consts have no storage, and readonly fields are left alone.
        // Rerunning the static constructor afterwards restores every field initializer, so the
        // scripts start from the values a fresh load would give them.
        foreach (Type type in typeof(ScenesManager).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition) continue;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (type.TypeInitializer != null) RunAgain(type.TypeInitializer);
        }
        // There is one Assets per Game. The builder captures it and ignores the name it is given,
        // so every later load rebuilds the same scene around the same Goods and sprites.
        var assets = new Assets();
        EngineHost.SceneBuilder = name => MainScene.Build(assets);
        EngineHost.Load("main");
        Frame(false, false);
    }

    /// Runs a static constructor again, which reflection alone won't do once it has run.
    static void RunAgain(ConstructorInfo typeInitializer)
    {
        // Tying the dynamic method to the initializer's module and skipping visibility checks lets
        // it call the private type initializer; its body is just that call and a return.
        var rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, typeInitializer.Module, true);
        ILGenerator il = rerun.GetILGenerator();
        il.Emit(OpCodes.Call, typeInitializer);
        il.Emit(OpCodes.Ret);
        rerun.Invoke(null, null);
    }

    public bool Quit { get { return EngineHost.QuitRequested; } }

    void Frame(bool down, bool up)
    {
        // The screen point is recomputed every frame, so the cursor stays on the same world point
        // even if the camera moves. Down and up are edges, true only on the frame a press starts
        // or ends.
        Vector3 screen = Camera.main.WorldToScreenPoint(mouse);
        Input.Set(new Vector3(screen.x, screen.y, 0), down, up);
        EngineHost.Frame();
    }

    /// Moves the cursor to a point over some frames, the button as it is.
    void MoveTo(Vector3 to, int frames)
    {
        Vector3 from = mouse;
        // Steps start at 1, so the first frame has already moved and the last lands exactly on the
        // target. With 4 frames from (0,0) to (1,0), the cursor is at 0.25, 0.5, 0.75 and then 1.
        // With 0 frames the cursor stays put.
        for (int i = 1; i <= frames; i++)
        {
            mouse = Vector3.Lerp(from, to, (float)i / frames);
            Frame(false, false);
        }
    }

    /// Runs one line; a command that can't be done says so.
    public void Command(string line)
    {
        // A null separator splits on any whitespace, and empty entries are dropped. Blank lines
        // and lines starting with # do nothing.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try
        {
            Run(w);
        }
        catch (CommandError e)
        {
            output("cannot: " + e.Message);
        }
    }

    void Run(string[] w)
    {
        // This is the index of the next unread word. Point advances it by one or two, which lets
        // drag read two places in a row; words after the last one used are ignored.
        int at = 1;
        switch (w[0])
        {
            case "click":
                mouse = Point(w, ref at);
                Frame(true, false);
                Frame(false, true);
                break;
            case "drag":
                Vector3 from = Point(w, ref at), to = Point(w, ref at);
                mouse = from;
                Frame(true, false);
                MoveTo(to, Fps / 2);
                Frame(false, true);
                break;
            case "down":
                mouse = Point(w, ref at);
                Frame(true, false);
                break;
            case "move":
                // Nothing checks the button here, so after down this drags, and otherwise it only
                // hovers.
                MoveTo(Point(w, ref at), Fps / 4);
                break;
            case "up":
                Frame(false, true);
                break;
            case "wait":
                // Seconds are rounded to frames, so 0.5 at 60 per second is 30 frames and zero or
                // negative runs none. The loop also stops as soon as the game asks to quit.
                int frames = (int)Math.Round(Number(w, 1) * Fps);
                for (int i = 0; i < frames && !Quit; i++) Frame(false, false);
                break;
            case "list":
                List();
                break;
            case "show":
                Show(Find(w.Length > 1 ? w[1] : ""));
                break;
            case "prefs":
                foreach (var kv in PlayerPrefs.Entries)
                    output(kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
                break;
            default:
                throw new CommandError("no command " + w[0]);
        }
    }

    static float Number(string[] w, int i)
    {
        if (i >= w.Length || !float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
            throw new CommandError("a number is wanted at " + (i < w.Length ? w[i] : "the end"));
        return v;
    }

    /// NAME or X Y, in world units, on the screen: a user can't press elsewhere.
    static Vector3 Point(string[] w, ref int at)
    {
        if (at >= w.Length) throw new CommandError("a place is wanted");
        string place = w[at];
        Vector3 p;
        // A word that parses as a number starts an X Y pair. Number reads Y before w[at + 1] is
        // touched, so a lone X ends in a CommandError rather than an index error.
        if (float.TryParse(w[at], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
        {
            p = new Vector3(x, Number(w, at + 1), 0);
            place += " " + w[at + 1];
            at += 2;
        }
        else
        {
            p = Find(w[at++]).transform.position;
            p.z = 0;
        }
        Vector3 screen = Camera.main.WorldToScreenPoint(p);
        // Points exactly on an edge count as on screen. With MainScene's camera, "2 0" is rejected
        // because x reaches only about 1.78.
        if (screen.x < 0 || screen.x > Screen.width || screen.y < 0 || screen.y > Screen.height)
            throw new CommandError(place + " is off the screen");
        return p;
    }

    /// The first active object of that name.
    public static GameObject Find(string name)
    {
        // Objects are searched in EngineHost.Objects order. Among duplicate names the first active
        // one wins, and anything under an inactive parent is skipped.
        GameObject go = EngineHost.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        if (go == null) throw new CommandError("no active object " + name);
        return go;
    }

    void List()
    {
        ScenesManager scenes = ScenesManager.mc_this;
        if (scenes != null) output("stage " + scenes.CurrScene + " " + scenes.Scenes[scenes.CurrScene].name);
        foreach (GameObject go in EngineHost.Objects.Where(o => o.activeInHierarchy))
        {
            var col = go.GetComponent<Collider2D>();
            if (col == null || !col.enabled) continue;
            Vector3 p = go.transform.position;
            output(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.00} {3:0.00}", go.name, go.tag, p.x, p.y));
        }
    }

    void Show(GameObject go)
    {
        Transform t = go.transform;
        var sr = go.GetComponent<SpriteRenderer>();
        output(string.Format(CultureInfo.InvariantCulture, "{0} active {1} position {2} scale {3} rotation {4:0.0}{5}",
            go.name, go.activeInHierarchy, t.position, t.lossyScale, t.eulerAngles.z,
            sr == null ? "" : " sprite " + (sr.sprite == null ? "none" : sr.sprite.name) + " colour " + sr.color));
    }

    class CommandError : Exception
    {
        public CommandError(string message) : base(message) { }
    }
}
