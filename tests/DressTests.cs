/*
 * Plays the dress order from the first cloud through measuring, draping, chalk, cutting, sewing,
 * ironing and decoration. Along the way it checks each stage's results and how the stage answers
 * wrong moves. Each test replays Play's step lists for every stage before the one it checks. The
 * stage numbers asserted run from 2 for measuring up to 8 for the cash desk. The chosen fabric
 * colour is stored as three PlayerPrefs floats, which Saved rebuilds to compare with the table,
 * the textile and the garment. The setups that buy goods first take the full-app item with its
 * real-money button, and its coins pay for the coin price.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DressTests
{
    /// <summary>
    /// Clicking the first customer's cloud and waiting three seconds leads to the measuring stage,
    /// 2.
    /// </summary>
    static readonly string[] FirstCloud = { "click Cloud0", "wait 3" };

    static Color Saved()
    {
        // Only red, green and blue are stored; the three-argument Color constructor sets alpha to
        // 1, so the result compares equal to opaque sprite colours.
        return new Color(PlayerPrefs.GetFloat("colorR"), PlayerPrefs.GetFloat("colorG"), PlayerPrefs.GetFloat("colorB"));
    }

    [Fact]
    public void FourSwipesOfTheTapeMeasureTheCustomer()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud);
        Assert.Equal(2, Play.Stage);
        var measure = Play.Get<MeasurmentsSceneController>("Measurements");
        GameObject customer = measure.character.character;
        // The customer on the measuring stage is a clone of the prefab at the customer1 index.
        Assert.Equal(measure.character.AnimalPrefabs[PlayerPrefs.GetInt("customer1")].name + "(Clone)", customer.name);
        string voice = "sound " + customer.tag;
        var lines = play.Output(Play.Swipes);
        // A measure counts only when the customer's tag in the sound line is followed by a digit.
        // A line like "sound " + tag + "2 …" counts, while one where the tag is followed by a
        // letter does not. Four swipes give four such lines and move on to stage 3.
        Assert.Equal(4, lines.Count(l => l.StartsWith(voice) && char.IsDigit(l[voice.Length])));
        Assert.Equal(3, Play.Stage);
    }

    [Fact]
    public void AShortSwipeIsNotAMeasure()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud).Do("wait 1");
        // A 0.1 drag of MeterEnd is too short: no voice or meterOut sound plays, and the hint mark
        // stays. The 0.35 drag that Swipes uses plays meterOut with no wait at all.
        var lines = play.Output("drag MeterEnd 0.1 0.1", "wait 2.5");
        Assert.DoesNotContain(lines, l => l.StartsWith("sound man") || l.StartsWith("sound woman") || l == "sound meterOut on soundSource0");
        Assert.True(Play.Active("HintMark"));
        Assert.Contains("sound meterOut on soundSource0", play.Output("drag MeterEnd 0.35 0.1"));
    }

    [Fact]
    public void DraperyColoursTheTableMeasuresAndCuts()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud).Do(Play.Swipes);
        play.Do("click DraperyShop", "wait 1.5");
        // Shop.ShopShowed is a static flag on the shop, read here right after the drapery shop
        // button opens it.
        Assert.True(Shop.ShopShowed);
        play.Do("click ShopClose", "wait 1.5");

        // The fabric's colour is read before the drag so that both the table and the saved colour
        // can be compared with it. Pattern8 belongs to fabric 8 and stays hidden.
        Color fabric = Play.Get<SpriteRenderer>("Fabric3").color;
        play.Do("drag Fabric3 -0.3 -0.2", "wait 1.5");
        Assert.Equal(fabric, Play.Get<SpriteRenderer>("Table").color);
        Assert.Equal(fabric, Saved());
        Assert.False(Play.Any("Pattern8").activeSelf);

        // The scissors are behind a blocker until the measure is done: the wrong tool pulses.
        var lines = play.Output("click ToolBlocker", "wait 0.2");
        Assert.Contains("sound error on soundSource0", lines);
        // Read 0.2 s after the click, the meter tool's x scale is not 1. The second that follows
        // passes before the meter is dragged.
        Assert.NotEqual(1f, Play.Find("MeterTool").transform.localScale.x);
        play.Do("wait 1");

        // Once the meter tool is on the table, the drapery shop button no longer opens the shop.
        play.Do("drag MeterTool -0.3 -0.2", "wait 1.5", "click DraperyShop", "wait 1.5");
        Assert.False(Shop.ShopShowed);
        // Pulling the slider to (0.1, 0.55) shows the cut mark and CutLine3. Dragging the scissors
        // down 0.95 and then the cut slider leads to the cutting stage, 4, five seconds later.
        play.Do("drag MeterSlider 0.1 0.55", "wait 0.2");
        Assert.True(Play.Active("CutMark"));
        Assert.True(Play.Active("CutLine3"));
        play.Do("drag ScissorsTool 0 -0.95", "wait 0.5", "drag CutSlider 0 -0.1", "wait 5");
        Assert.Equal(4, Play.Stage);
    }

    [Fact]
    public void AShortMeasureIsPulledAgain()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud).Do(Play.Swipes);
        // A pull to x = -0.5 shows CutLine1 but no cut mark. A second pull to x = -0.2 shows the
        // mark, hides CutLine3 and places the mark at x = -0.3, not at the cursor.
        play.Do("drag Fabric3 -0.3 -0.2", "wait 1.5", "drag MeterTool -0.3 -0.2", "wait 1.5", "drag MeterSlider -0.5 0.55", "wait 0.2");
        Assert.True(Play.Active("CutLine1"));
        Assert.False(Play.Active("CutMark"));
        play.Do("drag MeterSlider -0.2 0.55", "wait 0.2");
        Assert.True(Play.Active("CutMark"));
        Assert.False(Play.Active("CutLine3"));
        Assert.Equal(-0.3f, Play.Find("CutMark").transform.position.x, 3);
    }

    [Fact]
    public void AFabricStaysLockedUntilTheShopSellsItAndShowsItsPattern()
    {
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5", "click TabButton2", "wait 0.6");
        // The full-app item's coins pay for fabric8 with its coin button.
        play.Click(Play.SlotOf("fullApp").BtnBuyReal).Do("wait 0.6", "click TabButton0", "wait 0.6");
        play.Click(Play.SlotOf("fabric8").BtnBuyCoins).Do("wait 1", "click ShopClose", "wait 1.5");
        play.Do(FirstCloud).Do(Play.Swipes);

        // Fabric 7 is still locked: a press on it opens the shop instead.
        Assert.True(Play.Active("Lock7"));
        Assert.False(Play.Active("Lock8"));
        // The drag on the locked fabric 7 opens the shop and leaves the table white, its starting
        // colour.
        play.Do("drag Fabric7 -0.3 -0.2", "wait 1.5");
        Assert.True(Shop.ShopShowed);
        Assert.Equal(Color.white, Play.Get<SpriteRenderer>("Table").color);
        // Fabric 8, bought, is applied like any open fabric: its colour is saved and its pattern
        // shows.
        play.Do("click ShopClose", "wait 1.5", "drag Fabric8 -0.3 -0.2", "wait 1.5");
        Assert.Equal(Play.Get<SpriteRenderer>("Fabric8").color, Saved());
        Assert.True(Play.Active("Pattern8"));
    }

    /// In the lobby with template 2 bought.
    static Play WithTemplate2()
    {
        // Template 2 is bought the same way fabric 8 is in the test above.
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5", "click TabButton2", "wait 0.6");
        play.Click(Play.SlotOf("fullApp").BtnBuyReal).Do("wait 0.6", "click TabButton0", "wait 0.6");
        return play.Click(Play.SlotOf("template2").BtnBuyCoins).Do("wait 1", "click ShopClose", "wait 1.5");
    }

    [Fact]
    public void CuttingFollowsTheChalkPointsThenCutsEachScheme()
    {
        var play = WithTemplate2().Do(FirstCloud).Do(Play.Swipes, Play.Drape);
        Assert.Equal(4, Play.Stage);
        var cutting = Play.Get<CuttingSceneController>("Cutting");
        // Template 2 sets clothType 1 and the dress1 icon, and the textile takes the saved fabric
        // colour.
        play.Do("click Template2", "wait 0.6");
        Assert.Equal(1, PlayerPrefs.GetInt("clothType"));
        Assert.Equal("dress1", Play.Get<SpriteRenderer>("ClothIcon").sprite.name);
        Assert.Equal(Saved(), Play.Get<SpriteRenderer>("Textile").color);

        // Before the chalk points are done, a click on the scissors' blocker plays error and
        // leaves the scissors' x scale away from 1.
        Assert.Contains("sound error on soundSource0", play.Output("click ScissorsBlocker", "wait 0.2"));
        Assert.NotEqual(1f, Play.Find("Scissors").transform.localScale.x);
        play.Do("wait 1").Do(Play.Chalk);
        // After the Chalk step every DrawPoint of the template is green, and scheme A's first
        // point and piece show.
        Transform[] chalkPoints = cutting.Template.GetComponent<CuttingTemplate>().DrawPoints;
        Assert.All(chalkPoints, p => Assert.Equal(Color.green, p.GetComponent<SpriteRenderer>().color));
        Assert.True(Play.Active("SchemeAPoint0"));
        Assert.True(Play.Active("SchemeAPiece"));

        // Halfway through the Cut path, scheme A's piece is gone and scheme B's shows. The rest of
        // the path hides scheme B's CutTextile, index 1, and the sewing stage, 5, begins.
        play.Do("down Scissors", "move -0.7 0", "wait 0.1", "move -0.4 0.4", "wait 0.1");
        Assert.False(Play.Active("SchemeAPiece"));
        Assert.True(Play.Active("SchemeBPiece"));
        play.Do("move 0.2 0.4", "wait 0.1", "move 0.5 0", "wait 0.1", "up", "wait 4");
        Assert.False(cutting.CuttingSchemes[1].CutTextile.activeSelf);
        Assert.Equal(5, Play.Stage);
    }

    [Fact]
    public void TheTemplateTabBringsTheChoiceBackForTheNextGarment()
    {
        var play = WithTemplate2().Do(FirstCloud).Do(Play.Swipes, Play.Drape, Play.Chalk, Play.Cut, Play.Sew, Play.Iron, Play.Decorate);
        // A full dress, its payment and 28 s back in the lobby come first; the second order is
        // then played up to the cutting stage.
        play.Do("wait 2.5").Pay().Do("wait 28", "click Cloud0", "wait 3").Do(Play.Swipes, Play.Drape);
        Assert.Equal(4, Play.Stage);
        // On the second garment the template cannot be clicked at first; the click gives a line
        // starting with "cannot: ".
        Assert.Contains(play.Output("click Template2"), l => l.StartsWith("cannot: "));
        play.Do("click TemplateTab", "wait 1");
        // TemplateTab moves the blockers to x = 1.18. After that, template 2 can be chosen again,
        // and chalk and cut reach stage 5.
        Assert.Equal(1.18f, Play.Find("TemplateBlockers").transform.position.x, 2);
        play.Do("click Template2", "wait 0.6");
        Assert.Equal(1, PlayerPrefs.GetInt("clothType"));
        Assert.Equal("dress1", Play.Get<SpriteRenderer>("ClothIcon").sprite.name);
        play.Do(Play.Chalk, Play.Cut);
        Assert.Equal(5, Play.Stage);
    }

    [Fact]
    public void AChalkPointOutOfTurnDoesNotCount()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud).Do(Play.Swipes, Play.Drape).Do("wait 1");
        // Point 1 first: out of turn, it stays as it was; then point 0 counts.
        play.Do("down Chalk", "move 0.5 0.4", "wait 0.2");
        // The first move reaches point 1 before point 0, and point 1 does not turn green.
        Assert.NotEqual(Color.green, Play.Find("Point1").GetComponent<SpriteRenderer>().color);
        play.Do("move -0.7 0.4", "wait 0.2");
        Assert.Equal(Color.green, Play.Find("Point0").GetComponent<SpriteRenderer>().color);
        Assert.NotEqual(Color.green, Play.Find("Point1").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void SewingNeedsThreadAMachineKeptRunningAndKnots()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud).Do(Play.Swipes, Play.Drape, Play.Chalk, Play.Cut);
        Assert.Equal(5, Play.Stage);
        var thread = Play.Get<ThreadScene>("Thread");
        // ThreadColor2 paints the thread with ThreadsColor[1].
        play.Do("wait 1", "click ThreadColor2", "wait 5");
        Assert.Equal(thread.ThreadsColor[1], thread.ThreadSprite1.color);
        // Dragging the spool down 0.2 drops it into place, as ThreadDAD.onDrop shows.
        play.Do("drag Spool 0 -0.2", "wait 4");
        Assert.True(thread.ThreadDAD.onDrop);

        // Left alone, the machine stops and a knot needs three taps.
        play.Do("click MachineLeft", "wait 3.5");
        // While the knot shows, progress is frozen: a further second leaves it unchanged.
        Assert.True(Play.Active("Knot"));
        float progress = thread.Progress;
        play.Do("wait 1");
        Assert.Equal(progress, thread.Progress);
        // Each tap shrinks the knot.
        play.Do("click Knot", "wait 0.6");
        // The knot's world scale falls by 0.4 per tap, from 1.6 to 1.2. The third tap removes the
        // knot, and progress rises again.
        Assert.Equal(1.6f, Play.Find("Knot").transform.lossyScale.x, 2);
        play.Do("click Knot", "wait 0.6");
        Assert.Equal(1.2f, Play.Find("Knot").transform.lossyScale.x, 2);
        play.Do("click Knot", "wait 0.6");
        Assert.False(Play.Active("Knot"));
        Assert.True(thread.Progress > progress);

        // Up to 14 clicks go to whichever machine button is active, and the loop stops once the
        // stage leaves 5. Three seconds later ironing, stage 6, is running.
        for (int i = 0; i < 14 && Play.Stage == 5; i++)
            play.Do("click " + (Play.Active("MachineRight") ? "MachineRight" : "MachineLeft"), "wait 1");
        play.Do("wait 3");
        Assert.Equal(6, Play.Stage);
    }

    [Fact]
    public void IroningFadesTheThreeCreases()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud).Do(Play.Swipes, Play.Drape, Play.Chalk, Play.Cut, Play.Sew);
        Assert.Equal(6, Play.Stage);
        var ironing = Play.Get<IroningSceneController>("Ironing");
        // With no template clicked on this path, the garment is a Dress0 clone tinted with the
        // saved fabric colour.
        Assert.Equal("Dress0(Clone)", ironing.ClothObject.name);
        Assert.Equal(Saved(), ironing.ClothSetObject.MainCloth.GetComponent<SpriteRenderer>().color);
        play.Do(Play.Iron);
        // After the Iron step, every crease in AdditionalTextiles is fully transparent, and
        // decoration, stage 7, follows.
        Assert.All(ironing.ClothSetObject.AdditionalTextiles, c => Assert.Equal(Color.clear, c.GetComponent<SpriteRenderer>().color));
        Assert.Equal(7, Play.Stage);
    }

    [Fact]
    public void NothingUnderTheIronIrons()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud).Do(Play.Swipes, Play.Drape, Play.Chalk, Play.Cut, Play.Sew);
        // Rubbing around (0.9, 0.6) touches no crease. Every crease stays white, the stage stays 6
        // and no engine error is logged.
        play.Do("down Iron", "move 1 0.6", "move 0.8 0.6", "move 1 0.6", "move 0.8 0.6", "move 1 0.6", "up", "wait 3");
        Assert.Equal(6, Play.Stage);
        Assert.All(Play.Get<IroningSceneController>("Ironing").ClothSetObject.AdditionalTextiles, c => Assert.Equal(Color.white, c.GetComponent<SpriteRenderer>().color));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DecorationSewsButtonsTurnsDecorAndTakesAPhoto()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud).Do(Play.Swipes, Play.Drape, Play.Chalk, Play.Cut, Play.Sew, Play.Iron);
        Assert.Equal(7, Play.Stage);
        var decoration = Play.Get<DecorationSceneController>("Decoration");
        // The garment keeps the saved colour, and no crease is left active.
        Assert.Equal(Saved(), decoration.ClothSetObject.MainCloth.GetComponent<SpriteRenderer>().color);
        Assert.False(Play.Active("Crease0"));

        // A bow on the garment, then turned with the handle and scaled by 1 + 8 x the cursor's 0.1 out.
        play.Do("drag DecorBow 0 0", "wait 0.5");
        Transform bow = Play.Find("Bow(Clone)").transform;
        Assert.Equal(decoration.ClothObject.transform, bow.parent);
        // The handle is dragged to (0.08, 0.14), and a click away at (-1, 0.5) ends the edit and
        // hides the handle. The bow is left at 323.1 degrees and a scale of 1.8.
        play.Do("drag Handle 0.08 0.14", "wait 0.2", "click -1 0.5", "wait 0.2");
        Assert.Equal(323.1f, bow.eulerAngles.z, 0);
        Assert.Equal(1.8f, bow.localScale.x, 2);
        Assert.False(Play.Active("Handle"));

        // A button is sewn on with the needle: its thread shows.
        play.Do("drag DecorButton 0.1 -0.3", "wait 2.5", "drag SewingNeedle 0 -0.2", "wait 4");
        Assert.True(Play.Active("ButtonThread"));
        // The sewn button keeps the x = 0.1 it was dropped at.
        Assert.Equal(0.1f, Play.Find("DressButton(Clone)").transform.position.x, 2);

        // Placed decor can be picked up again and put elsewhere on the garment.
        play.Do("drag " + Play.At(bow.gameObject) + " -0.2 -0.4", "wait 0.6", "click -1 0.5", "wait 0.2");
        // The bow is grabbed at its own position and released at (-0.2, -0.4). It ends at (-0.2,
        // -0.2), with y 0.2 above the cursor.
        Assert.Equal(-0.2f, bow.position.x, 2);
        Assert.Equal(-0.2f, bow.position.y, 2);

        var lines = play.Output("click PhotoButton");
        // The photo button prints "screenshot " followed by a path. The file must exist, and the
        // test deletes it afterwards.
        string shot = lines.Single(l => l.StartsWith("screenshot ")).Substring(11);
        Assert.True(File.Exists(shot));
        File.Delete(shot);
        // DoneButton, inside Decorate, then leads to the cash desk, stage 8.
        play.Do("wait 1").Do(Play.Decorate);
        Assert.Equal(8, Play.Stage);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DecorDroppedOffTheGarmentGoesToTheBucket()
    {
        var play = new Play(Play.ToLobby).Do(FirstCloud).Do(Play.Swipes, Play.Drape, Play.Chalk, Play.Cut, Play.Sew, Play.Iron);
        // A bow dropped at x = 1, off the garment, plays wrongTool and is no longer active three
        // seconds later.
        var lines = play.Output("drag DecorBow 1 0", "wait 3");
        Assert.Contains("sound wrongTool on soundSource0", lines);
        Assert.False(Play.Active("Bow(Clone)"));
    }
}
