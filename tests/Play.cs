using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A game in the player, driven by the player's commands, with what it printed.
public class Play
{
    public readonly List<string> Lines = new List<string>();
    public readonly Game Game;

    public Play(params string[] commands)
    {
        Game = new Game(Lines.Add);
        Do(commands);
    }

    public Play Do(params string[] commands)
    {
        foreach (string c in commands) Game.Command(c);
        return this;
    }

    /// Lines printed since the mark.
    public int Mark() { return Lines.Count; }
    public IEnumerable<string> Since(int mark) { return Lines.Skip(mark); }

    public static GameObject Find(string name) { return Game.Find(name); }
    public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
    public static int Stage { get { return ScenesManager.mc_this.CurrScene; } }
    public static string At(GameObject go) { return At(go.transform.position); }
    public static string At(Vector3 p) { return p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture); }

    /// From the start screen to the lobby, with both customers in and their clouds shown.
    public static Play ToLobby()
    {
        return new Play("wait 2", "click BtnPlay", "wait 18");
    }
}
