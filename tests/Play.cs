using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A game in the player, driven by the player's commands, with what it printed.
public class Play
{
    public readonly List<string> Lines = new List<string>();
    public readonly Game Game;

    // What a user types to get through each stage.
    public static readonly string[] ToLobby = { "wait 2", "click BtnPlay", "wait 22" };
    public static readonly string[] Swipes =
    {
        "wait 1", "drag MeterEnd 0.35 0.1", "wait 2.5", "drag MeterEnd 0.35 0.1", "wait 2.5",
        "drag MeterEnd 0.35 0.1", "wait 2.5", "drag MeterEnd 0 -0.5", "wait 5",
    };
    public static readonly string[] Drape =
    {
        "drag Fabric3 -0.3 -0.2", "wait 1.5", "drag MeterTool -0.3 -0.2", "wait 1.5", "drag MeterSlider 0.1 0.55",
        "wait 0.2", "drag ScissorsTool 0 -0.95", "wait 0.5", "drag CutSlider 0 -0.1", "wait 5",
    };
    // The raycast of the chalk and the scissors is 0.2 left of and 0.1 above the cursor.
    public static readonly string[] Chalk =
    {
        "wait 1", "down Chalk", "move -0.7 0.4", "wait 0.1", "move 0.5 0.4", "wait 0.1", "move 0.5 -0.6", "wait 0.1",
        "move -0.7 -0.6", "wait 0.1", "up", "wait 1.5",
    };
    public static readonly string[] Cut =
    {
        "down Scissors", "move -0.7 0", "wait 0.1", "move -0.4 0.4", "wait 0.1", "move 0.2 0.4", "wait 0.1",
        "move 0.5 0", "wait 0.1", "up", "wait 4",
    };
    // Pressing the machine's buttons in turn keeps it running until the seam is done.
    public static readonly string[] Sew = new[] { "wait 1", "click ThreadColor2", "wait 5", "drag Spool 0 -0.2", "wait 4" }
        .Concat(Enumerable.Repeat(new[] { "click MachineLeft", "wait 1", "click MachineRight", "wait 1" }, 8).SelectMany(c => c))
        .Concat(new[] { "click MachineLeft", "wait 5" }).ToArray();
    // The iron's raycast is 0.2 above the cursor: rub each crease for over a second.
    public static readonly string[] Iron =
    {
        "down Iron",
        "move -0.3 0.1", "move -0.1 0.1", "move -0.3 0.1", "move -0.1 0.1", "move -0.3 0.1", "move -0.1 0.1",
        "move 0.1 -0.2", "move 0.2 -0.2", "move 0.1 -0.2", "move 0.2 -0.2", "move 0.1 -0.2", "move 0.2 -0.2",
        "move -0.2 -0.6", "move 0 -0.6", "move -0.2 -0.6", "move 0 -0.6", "move -0.2 -0.6", "move 0 -0.6",
        "up", "wait 4",
    };
    public static readonly string[] Decorate = { "click DoneButton", "wait 3" };
    public static readonly string[] Taxi = { "wait 10", "click Reception", "wait 3" };
    public static readonly string[] Hat = { "click HatNext", "wait 1", "click HatNext", "wait 1", "click HatNext", "wait 3" };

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

    public Play Do(params string[][] steps)
    {
        foreach (string[] step in steps) Do(step);
        return this;
    }

    /// The lines printed while the commands ran.
    public List<string> Output(params string[] commands)
    {
        int mark = Lines.Count;
        Do(commands);
        return Lines.Skip(mark).ToList();
    }

    /// From the start screen through the dress stages to the cash desk, after the first cloud.
    public static Play ToCash()
    {
        return new Play(ToLobby).Do(new[] { "click Cloud0", "wait 3" }, Swipes, Drape, Chalk, Cut, Sew, Iron, Decorate);
    }

    /// Drags every bill on the table onto its own slot, front-most first, so that no other bill is in the way.
    public Play Pay()
    {
        var cash = Get<CashSceneController>("Cash");
        for (int tries = 0; cash.MoneyOnTable.Count > 0 && tries < 40; tries++)
        {
            GameObject bill = cash.MoneyOnTable.Where(b => b.GetComponent<BoxCollider2D>().enabled).OrderBy(b => b.transform.position.z).FirstOrDefault();
            // The bill's raycast is 0.2 above the cursor.
            if (bill != null) Do("drag " + At(bill) + " " + At(Find(bill.tag + "Slot").transform.position + Vector3.down * 0.2f));
            Do("wait 0.3");
        }
        return this;
    }

    /// The shop's slot of a goods item.
    public static Slot SlotOf(string goods)
    {
        return EngineHost.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Slot>())
            .First(s => s != null && s.SlotGoods != null && s.SlotGoods.name == goods);
    }

    public Play Click(GameObject go) { return Do("click " + At(go)); }
    /// The first object of that name, active or not.
    public static GameObject Any(string name) { return EngineHost.Objects.First(o => o.name == name); }
    public static GameObject Find(string name) { return Game.Find(name); }
    public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
    public static bool Active(string name) { return EngineHost.Objects.Any(o => o.name == name && o.activeInHierarchy); }
    public static int Stage { get { return ScenesManager.mc_this.CurrScene; } }
    public static string At(GameObject go) { return At(go.transform.position); }

    public static string At(Vector3 p)
    {
        return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
    }
}
