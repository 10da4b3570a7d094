/*
 * Drives whole games through Play's command lists to check the cash desk, the map with its taxi
 * and the hat workshop. It reads state back from PlayerPrefs, from named scene objects and from
 * the printed lines. Each test builds a new Play from the start screen. Stage numbers read through
 * ScenesManager mark progress; the assertions pair them as 8 for the cash desk, 1 for the lobby, 9
 * for the map and 10 for the hat workshop. The waits are in game seconds, so a change to the
 * game's timings shifts what these checks see.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CashMapHatTests
{
    [Fact]
    public void CashDeskTakesThePriceInBillsAndSendsTheCustomerHome()
    {
        Play play = Play.ToCash().Do("wait 2.5");
        Assert.Equal(8, Play.Stage);
        int price = Play.Get<SpriteNumber>("Price").Value;
        Assert.InRange(price, 16, 23);
        // A bill's value is the tag after its six-letter prefix: a bill tagged dollar2 adds 2.
        // Only active objects whose names end in (Clone) are counted, so the price has to be made
        // up of bills spawned on the table.
        int billsTotal = EngineHost.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith("dollar") && o.name.EndsWith("(Clone)"))
            .Sum(o => int.Parse(o.tag.Substring(6)));
        Assert.Equal(price, billsTotal);
        // Both customer indices are kept so the end of the test can show that only the first slot
        // gets a new customer.
        int customer1 = PlayerPrefs.GetInt("customer1"), customer2 = PlayerPrefs.GetInt("customer2");

        // The line count right after paying marks where the search for the customer's buyMan or
        // buyWoman sound begins.
        int paid = play.Pay().Lines.Count;
        var lines = play.Output("wait 4");
        // The lobby shows zero coins in a new game, so the balance after paying equals the price.
        Assert.Equal(price, PlayerPrefs.GetInt("coins"));
        Assert.Equal(price, Play.Get<SpriteNumber>("CoinsNumber").Value);
        Assert.Contains("sound coinFly on soundSource0", lines);
        play.Do("wait 4");
        Assert.Equal(4, PlayerPrefs.GetInt("customerPressed"));

        // Fourteen more seconds bring the lobby back at stage 1. The first slot then holds a
        // customer different from both earlier ones, while the second slot keeps its customer.
        play.Do("wait 14");
        Assert.Equal(1, Play.Stage);
        Assert.Contains(play.Lines.Skip(paid), l => l.StartsWith("sound buyMan") || l.StartsWith("sound buyWoman"));
        int newCustomer = PlayerPrefs.GetInt("customer1");
        Assert.NotEqual(customer1, newCustomer);
        Assert.NotEqual(customer2, newCustomer);
        Assert.Equal(customer2, PlayerPrefs.GetInt("customer2"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ABillOnAnotherSlotComesBack()
    {
        Play play = Play.ToCash().Do("wait 2.5");
        var cash = Play.Get<CashSceneController>("Cash");
        // The lowest z is the same front-most order Pay uses, so no other bill covers the one that
        // is dragged.
        GameObject bill = cash.MoneyOnTable.OrderBy(b => b.transform.position.z).First();
        Vector3 home = bill.transform.position;
        // A dollar1 bill is sent to the dollar2 slot, and any other bill to the dollar1 slot, so
        // the target never matches the bill's tag.
        string wrong = bill.CompareTag("dollar1") ? "dollar2Slot" : "dollar1Slot";
        // The drop point is 0.2 below the slot, the same offset Pay uses for the bill's raycast.
        var lines = play.Output("drag " + Play.At(bill) + " " + Play.At(Play.Find(wrong).transform.position + Vector3.down * 0.2f), "wait 1");
        Assert.Contains(lines, l => l.StartsWith("sound return"));
        Assert.Equal(home, bill.transform.position);
        Assert.Contains(bill, cash.MoneyOnTable);
    }

    /// A new game until the second customer wants a hat, then its cloud.
    static Play ToMap()
    {
        Play play = new Play(Play.ToLobby);
        // Which cloud shows is picked by the game. Up to 30 more games are started until Cloud2 is
        // active, and the last game is used as it stands.
        for (int i = 0; i < 30 && !Play.Active("Cloud2"); i++) play = new Play(Play.ToLobby);
        return play.Do("click Cloud2", "wait 3");
    }

    [Fact]
    public void TheTaxiBringsTheCustomerAndTheReceptionZoomsIn()
    {
        Play play = ToMap();
        Assert.Equal(9, Play.Stage);
        play.Do("wait 1.5");
        // After 1.5 s on the map the taxi stands at x = -1 (three decimals), the reception is
        // hidden and the customer is still fading in. Six seconds later the alpha reaches 1 and
        // the cloud shows.
        Assert.Equal(-1, Play.Find("Taxi").transform.position.x, 3);
        Assert.False(Play.Active("Reception"));
        var customer = Play.Get<SpriteRenderer>("MapCustomer");
        Assert.InRange(customer.color.a, 0.05f, 0.95f);
        play.Do("wait 6");
        Assert.Equal(1, customer.color.a, 1);
        Assert.True(Play.Active("MapCloud"));
        play.Do("click Reception", "wait 0.5");
        // Half a second after the reception is clicked, the map view's scale is between 1.2 and
        // 1.8, and two seconds later stage 10 is running.
        Assert.InRange(Play.Find("MapView").transform.localScale.x, 1.2f, 1.8f);
        play.Do("wait 2");
        Assert.Equal(10, Play.Stage);
    }

    [Fact]
    public void TheHatTakesABaseAColourAndDecorThenGoesToTheCashDesk()
    {
        Play play = ToMap().Do(Play.Taxi).Do("wait 1");
        Assert.Equal(10, Play.Stage);
        var hat = Play.Get<HeaddressSceneController>("Headdress");
        // Base 2 sets three things together: the hat sprite, the mask sprite, and a HatBase2 clone
        // as the cloth object.
        play.Do("click HatBaseButton2", "wait 0.5");
        Assert.Equal("hat2", Play.Get<SpriteRenderer>("Hat").sprite.name);
        Assert.Equal("hat2", hat.Mask.sprite.name);
        Assert.Equal("HatBase2(Clone)", hat.ClothObject.name);

        // Colour 10 tints the hat with Colors[10] and also turns on overlay HatTexture2.
        play.Do("click HatNext", "wait 1", "click HatColour10", "wait 0.3");
        Assert.Equal(hat.Colors[10], Play.Get<SpriteRenderer>("Hat").color);
        Assert.True(Play.Active("HatTexture2"));

        play.Do("click HatNext", "wait 1", "drag HatDecor1 0 0", "wait 0.5");
        Transform feather = Play.Find("Feather(Clone)").transform;
        Assert.Equal(hat.ClothObject.transform, feather.parent);
        // The second drag starts at (0, 0.2) and ends at (0.2, -0.1). The feather lands at (0.2,
        // 0.1): x follows the cursor and y is 0.2 above it.
        play.Do("drag 0 0.2 0.2 -0.1", "wait 0.5");
        Assert.Equal(0.2f, feather.position.x, 2);
        Assert.Equal(0.1f, feather.position.y, 2);

        // Clearing the base empties the hat sprite, yet HatNext still leads to the cash desk,
        // stage 8, with no engine errors.
        play.Do("click HatClear", "wait 0.5");
        Assert.Null(Play.Get<SpriteRenderer>("Hat").sprite);
        play.Do("click HatNext", "wait 3");
        Assert.Equal(8, Play.Stage);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DecorDroppedOffTheHatGoesToTheBucket()
    {
        Play play = ToMap().Do(Play.Taxi).Do("wait 1", "click HatNext", "wait 1", "click HatNext", "wait 1");
        // After the two HatNext clicks of the setup, the decor is dropped at x = 1, off the hat.
        // It plays wrongTool and is no longer active three seconds later.
        var lines = play.Output("drag HatDecor2 1 0", "wait 3");
        Assert.Contains("sound wrongTool on soundSource0", lines);
        Assert.False(Play.Active("Flower(Clone)"));
    }

    [Fact]
    public void AColourWithoutAnOverlayClearsTheOverlays()
    {
        // Colour 9 turns on HatTexture1. Colour 3 then tints the hat and leaves every TextureDecol
        // overlay inactive.
        Play play = ToMap().Do(Play.Taxi).Do("wait 1", "click HatNext", "wait 1", "click HatColour9", "wait 0.3");
        Assert.True(Play.Active("HatTexture1"));
        play.Do("click HatColour3", "wait 0.3");
        var hat = Play.Get<HeaddressSceneController>("Headdress");
        Assert.Equal(hat.Colors[3], Play.Get<SpriteRenderer>("Hat").color);
        Assert.All(hat.TextureDecol, t => Assert.False(t.activeSelf));
    }
}
