/*
 * Checks the lobby's two customers and their clouds, a whole order back to the lobby, and the
 * shop. The shop checks cover coin prices, owned goods, the full-app item, coin packs, the
 * rewarded video, the coins frame and the scroll bar. Balances are read from PlayerPrefs and from
 * the SpriteNumber counters, and slots are found by goods name through Play.SlotOf. Coins start at
 * zero; the full-app item adds 100, background2 then leaves 70 and template2 leaves 60. A coin
 * pack prints "not paid" unless StoreStandIn.ApprovePurchases(true) was called, and the video
 * answers False until YManager.VideoStandIn(true).
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class LobbyShopTests
{
    [Fact]
    public void TwoDifferentCustomersWalkInAndACloudStartsTheirOrder()
    {
        var play = new Play(Play.ToLobby);
        Assert.NotEqual(PlayerPrefs.GetInt("customer1"), PlayerPrefs.GetInt("customer2"));
        var lobby = Play.Get<LobbySceneController>("Lobby");
        Animator[] customers = lobby.GetComponentsInChildren<Animator>();
        // The Animators under the lobby come in slot order: customer1 stands at EnterPoint2 and
        // customer2 at EnterPoint3.
        Assert.Equal(lobby.AnimalPrefabs[PlayerPrefs.GetInt("customer1")].name + "(Clone)", customers[0].name);
        Assert.Equal(lobby.EnterPoint2.position, customers[0].transform.position);
        Assert.Equal(lobby.AnimalPrefabs[PlayerPrefs.GetInt("customer2")].name + "(Clone)", customers[1].name);
        Assert.Equal(lobby.EnterPoint3.position, customers[1].transform.position);
        Assert.True(Play.Active("Cloud0"));
        // Cloud0 shows, and exactly one of Cloud1 and Cloud2. Clicking Cloud2 leads to the map,
        // stage 9, and Cloud1 to measuring, stage 2; customerPressed is then 2.
        bool hat = Play.Active("Cloud2");
        Assert.NotEqual(hat, Play.Active("Cloud1"));
        Assert.Equal(0, Play.Get<SpriteNumber>("CoinsNumber").Value);

        play.Do("click " + (hat ? "Cloud2" : "Cloud1"), "wait 2");
        Assert.Equal(2, PlayerPrefs.GetInt("customerPressed"));
        Assert.Equal(hat ? 9 : 2, Play.Stage);
    }

    [Fact]
    public void BackFromTheSecondCloudsOrderANewCustomerTakesTheSecondSlot()
    {
        var play = new Play(Play.ToLobby);
        // Each kind of second order is finished with its own steps, so both branches reach the
        // cash desk, stage 8.
        if (Play.Active("Cloud2"))
            play.Do(new[] { "click Cloud2", "wait 3" }, Play.Taxi, Play.Hat, new[] { "wait 2.5" });
        else
            play.Do(new[] { "click Cloud1", "wait 3" }, Play.Swipes, Play.Drape, Play.Chalk, Play.Cut, Play.Sew, Play.Iron, Play.Decorate, new[] { "wait 2.5" });
        Assert.Equal(8, Play.Stage);
        int customer1 = PlayerPrefs.GetInt("customer1"), customer2 = PlayerPrefs.GetInt("customer2");
        // Twelve seconds after paying, the lobby is back with Cloud0 and customerPressed at 8.
        // Sixteen seconds later the first slot keeps its customer, while the second gets one
        // different from both earlier customers.
        play.Pay().Do("wait 12");
        Assert.Equal(8, PlayerPrefs.GetInt("customerPressed"));
        Assert.Equal(1, Play.Stage);
        Assert.True(Play.Active("Cloud0"));
        play.Do("wait 16");
        Assert.Equal(customer1, PlayerPrefs.GetInt("customer1"));
        Assert.NotEqual(customer1, PlayerPrefs.GetInt("customer2"));
        Assert.NotEqual(customer2, PlayerPrefs.GetInt("customer2"));
        Assert.True(Play.Active("Cloud1") || Play.Active("Cloud2"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheShopSellsLobbyDecorForCoinsAndRestoresItOnStart()
    {
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5");
        Assert.True(Shop.ShopShowed);
        Assert.True(Play.Active("Tab1"));
        // The first tab lists nine active slots. background1 is owned from the start and shows its
        // check; background2 does not.
        Assert.Equal(9, EngineHost.Objects.Count(o => o.activeInHierarchy && o.GetComponent<Slot>() != null));
        Assert.True(Play.SlotOf("background1").Check.activeSelf);
        Assert.False(Play.SlotOf("background2").Check.activeSelf);

        // The full-app item's coins, the first time, pay for the decor.
        play.Do("click TabButton2", "wait 0.6").Click(Play.SlotOf("fullApp").BtnBuyReal).Do("wait 0.6", "click TabButton1", "wait 0.6");
        Assert.Equal(100, PlayerPrefs.GetInt("coins"));
        play.Click(Play.SlotOf("background2").BtnBuyCoins).Do("wait 1");
        // background2 costs 30: the balance goes from 100 to 70. Both counters, the owned flag and
        // the lobby background change with it.
        Assert.Equal(70, PlayerPrefs.GetInt("coins"));
        Assert.Equal(70, Play.Get<SpriteNumber>("ShopCoins").Value);
        Assert.Equal(70, Play.Get<SpriteNumber>("CoinsNumber").Value);
        Assert.Equal(1, PlayerPrefs.GetInt("background2"));
        Assert.Equal("background2", PlayerPrefs.GetString("lobbyBackground"));
        Assert.Equal("background2", Play.Get<SpriteRenderer>("LobbyBackground").sprite.name);
        Assert.True(Play.SlotOf("background2").Check.activeSelf);

        // An owned item's icon puts it back.
        play.Click(Play.SlotOf("background1").Icon.gameObject).Do("wait 0.6");
        Assert.Equal("background1", Play.Get<SpriteRenderer>("LobbyBackground").sprite.name);
        // The choice is saved in lobbyBackground. After BtnHome leads to stage 0, the first
        // LobbyBackground object, active or not, still carries background2.
        play.Click(Play.SlotOf("background2").Icon.gameObject).Do("click BtnHome", "wait 2");
        Assert.Equal(0, Play.Stage);
        Assert.Equal("background2", Play.Any("LobbyBackground").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ATemplateBoughtOpensItsLock()
    {
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5", "click TabButton2", "wait 0.6");
        play.Click(Play.SlotOf("fullApp").BtnBuyReal).Do("wait 0.6", "click TabButton0", "wait 0.6");
        Assert.True(Play.Any("TemplateLock2").activeSelf);
        // template2 costs 40, taking 100 down to 60. Only its own lock opens; TemplateLock3 stays.
        play.Click(Play.SlotOf("template2").BtnBuyCoins).Do("wait 1");
        Assert.Equal(60, PlayerPrefs.GetInt("coins"));
        Assert.False(Play.Any("TemplateLock2").activeSelf);
        Assert.True(Play.Any("TemplateLock3").activeSelf);
    }

    [Fact]
    public void TooFewCoinsOpenTheCoinsFrameWhichClosesToTheCoinsTab()
    {
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5");
        // With zero coins, background2's coin button leaves it unbought and raises the coins frame
        // to y = 0. Closing the frame drops it below -2, and the shop stays open on the coins tab.
        play.Click(Play.SlotOf("background2").BtnBuyCoins).Do("wait 2");
        Assert.Equal(0, PlayerPrefs.GetInt("background2"));
        Assert.Equal(0, Play.Find("CoinsFrame").transform.position.y, 3);
        play.Do("click CoinsFrameClose", "wait 1.5");
        Assert.True(Play.Find("CoinsFrame").transform.position.y < -2);
        Assert.True(Shop.ShopShowed);
        Assert.True(Play.Active("Tab2"));
    }

    [Fact]
    public void VideoAndCoinPacksAddCoins()
    {
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5", "click TabButton2", "wait 0.6");
        // With no video, a toast shows and the balance stays 0. After VideoStandIn(true), the same
        // button adds 20.
        Assert.Contains("toast: At this time there is no video for you", play.Output("click " + Play.At(Play.SlotOf("coinsVideo").BtnBuyAdd), "wait 0.6"));
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        YManager.VideoStandIn(true);
        play.Click(Play.SlotOf("coinsVideo").BtnBuyAdd).Do("wait 0.6");
        Assert.Equal(20, PlayerPrefs.GetInt("coins"));

        StoreStandIn.ApprovePurchases(true);
        // The approved medium pack adds 250, taking 20 to 270 in both PlayerPrefs and the shop
        // counter.
        Assert.Contains("store: purchase of moneymedium approved", play.Output("click " + Play.At(Play.SlotOf("coinsMedium").BtnBuyReal), "wait 0.6"));
        Assert.Equal(270, PlayerPrefs.GetInt("coins"));
        Assert.Equal(270, Play.Get<SpriteNumber>("ShopCoins").Value);
    }

    [Fact]
    public void ARefusedCoinPackAddsNothing()
    {
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5", "click TabButton2", "wait 0.6");
        Assert.Contains("store: purchase of moneylow not paid", play.Output("click " + Play.At(Play.SlotOf("coinsLow").BtnBuyReal), "wait 0.6"));
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void ABalanceReaching1000IsRefused()
    {
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5", "click TabButton2", "wait 0.6");
        StoreStandIn.ApprovePurchases(true);
        // The first high pack takes the balance to 500. A second one would reach 1000, so it is
        // refused with a toast, no store line and an unchanged balance.
        play.Click(Play.SlotOf("coinsHigh").BtnBuyReal).Do("wait 0.6");
        Assert.Equal(500, PlayerPrefs.GetInt("coins"));
        var lines = play.Output("click " + Play.At(Play.SlotOf("coinsHigh").BtnBuyReal), "wait 0.6");
        Assert.Contains("toast: Need to spend some money before buying new coins", lines);
        Assert.DoesNotContain(lines, l => l.StartsWith("store:"));
        Assert.Equal(500, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void TheFullAppItemPaysOnceAndUnlocksTheFullAppGoods()
    {
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5");
        // A locked full-app item leads to the coins tab.
        play.Click(Play.SlotOf("background3").BtnLock).Do("wait 1");
        Assert.True(Play.Active("Tab2"));
        // The full-app item prints a rate-app line, sets fullApp to 1, adds 100 coins and hides
        // its own button.
        Assert.Contains("ads: rate app", play.Output("click " + Play.At(Play.SlotOf("fullApp").BtnBuyReal), "wait 0.6"));
        Assert.Equal(1, PlayerPrefs.GetInt("fullApp"));
        Assert.Equal(100, PlayerPrefs.GetInt("coins"));
        Assert.False(Play.SlotOf("fullApp").BtnBuyReal.activeSelf);

        play.Do("click TabButton1", "wait 0.6");
        Slot background3 = Play.SlotOf("background3");
        // Once fullApp is set, background3's lock is hidden and its icon collider is enabled, so a
        // click on the icon selects it as the lobby background.
        Assert.False(background3.BtnLock.activeSelf);
        Assert.True(background3.BtnIconCol.enabled);
        play.Click(background3.Icon.gameObject).Do("wait 0.6");
        Assert.Equal("background3", PlayerPrefs.GetString("lobbyBackground"));
    }

    [Fact]
    public void TheScrollBarMovesTheListAndCloseHidesTheShop()
    {
        var play = new Play(Play.ToLobby).Do("click Cupboard", "wait 1.5");
        Transform slots = Play.Find("SlotsParent").transform;
        Assert.Equal(0, slots.localPosition.y, 3);
        // The handle moves against the cursor, at a third of its pace.
        play.Do("drag Scroll 1.2 1", "wait 0.2");
        // A drag to (1.2, 1) leaves the handle at local y 0.5 − 0.43 × 0.3 = 0.371, and the list
        // rises above 0.1.
        Assert.Equal(0.5f - 0.43f * 0.3f, Play.Find("Scroll").transform.localPosition.y, 2);
        Assert.True(slots.localPosition.y > 0.1f);
        // Close hides the shop: the flag clears and the shop moves below y = -2.
        play.Do("click ShopClose", "wait 1.5");
        Assert.False(Shop.ShopShowed);
        Assert.True(Play.Find("Shop").transform.position.y < -2);
    }
}
