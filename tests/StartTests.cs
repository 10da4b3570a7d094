/*
 * Xunit facts drive the start screen through the Play harness. Each test builds a Play, sends it
 * script commands (wait with seconds, or click, down and up with an object name), then checks
 * logged lines, which objects are active, positions and Play.Stage. Do runs commands only for
 * their effect, while Output returns the lines those commands produced, so checks on sounds, ads
 * and store messages read that list. Stage, Active, Get and Find are static, so scene state is
 * read without the instance. Most facts end by checking that EngineHost.Errors stayed empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StartTests
{
    [Fact]
    public void StagesFadeCloseAndInitWithAnInterstitialBetween()
    {
        var play = new Play();
        // Lines holds what construction logged, so the music start is checked there before any
        // wait.
        Assert.Contains("sound music on soundSource1", play.Lines);
        Assert.True(Play.Active("BlackScreen"));
        AudioSource music = Play.Get<AudioSource>("soundSource1");
        // After 1.1 seconds the black screen is off and the music has risen to between 0.45 and
        // 0.5.
        play.Do("wait 1.1");
        Assert.False(Play.Active("BlackScreen"));
        Assert.InRange(music.volume, 0.45f, 0.5f);

        // Play is clicked at 2.1 seconds, and 2.8 seconds later the screen is dark again with the
        // music falling between 0.01 and 0.4.
        play.Do("wait 1", "click BtnPlay", "wait 2.8");
        Assert.True(Play.Active("BlackScreen"));
        Assert.InRange(music.volume, 0.01f, 0.4f);
        // The next 1.5 seconds finish the close: the interstitial shows between Start and Lobby,
        // and Stage goes from 0 to 1.
        var lines = play.Output("wait 1.5");
        Assert.Contains("ads: interstitial", lines);
        Assert.Equal(1, Play.Stage);
        Assert.False(Play.Active("Start"));
        Assert.True(Play.Active("Lobby"));

        // A click on the first customer ends the lobby while the second walks in: closing the stage
        // stops the second one's walk, so it never greets.
        play.Do("wait 8", "click Body");
        Assert.True(Play.Active("Cloud0"));
        lines = play.Output("wait 8");
        Assert.Equal(2, Play.Stage);
        Assert.DoesNotContain(lines, l => l.StartsWith("sound hellow"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RestartGameLoadsMainAgainKeepingPrefsAndNoAds()
    {
        // Play.ToLobby starts the run at the lobby, and customer1 is saved now so the check after
        // the reload can show that PlayerPrefs kept it.
        var play = new Play(Play.ToLobby);
        int customer1 = PlayerPrefs.GetInt("customer1");
        // Approval only matters for the no-ads click further down, after the first reload.
        StoreStandIn.ApprovePurchases(true);
        // The screen darkens before the reload.
        var lines = play.Output("click BtnHome", "wait 0.8");
        Assert.True(Play.Get<SpriteRenderer>("BlackScreen").color.a > 0.7f);
        Assert.DoesNotContain("scene loaded: main", lines);
        // Across 0.8 plus 0.7 seconds, main loads within the last 0.7, leaving Stage at 0 with
        // Start active.
        lines = play.Output("wait 0.7");
        Assert.Contains("scene loaded: main", lines);
        Assert.Equal(0, Play.Stage);
        Assert.True(Play.Active("Start"));
        Assert.Equal(customer1, PlayerPrefs.GetInt("customer1"));

        // The store bridge lives on through the reload, and the no-ads state through the next one.
        play.Do("wait 3", "click BtnNoAdd", "click BtnHome", "wait 3", "click BtnPlay");
        lines = play.Output("wait 5");
        Assert.Equal(1, Play.Stage);
        Assert.DoesNotContain("ads: interstitial", lines);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StartScreenButtonsSlideInAndPlayReachesTheLobby()
    {
        // Commands passed to the constructor run first, and three seconds let the buttons finish
        // sliding in.
        var play = new Play("wait 3");
        Assert.False(Play.Active("CoinsCounter"));
        // Side buttons settle 0.2 inside their edge, and the third argument makes the comparison
        // round to three decimal places.
        Assert.Equal(ScreenEdge.Right - 0.2f, Play.Find("BtnSite").transform.position.x, 3);
        Assert.Equal(ScreenEdge.Right - 0.2f, Play.Find("BtnNoAdd").transform.position.x, 3);
        Assert.Equal(ScreenEdge.Left + 0.2f, Play.Find("BtnExit").transform.position.x, 3);
        Assert.Equal(0, Play.Find("BtnPlay").transform.position.y, 3);

        Assert.Contains("ads: open site", play.Output("click BtnSite", "wait 0.6"));
        Assert.Contains("ads: rate app", play.Output("click BtnRate", "wait 0.6"));
        Assert.Contains("store: purchase of disableads not paid", play.Output("click BtnNoAdd", "wait 0.6"));

        play.Do("click BtnPlay", "wait 1.5");
        // 1.5 seconds after Play is clicked, the site button has slid past the right edge.
        Assert.True(Play.Find("BtnSite").transform.position.x > ScreenEdge.Right);
        var lines = play.Output("wait 3");
        Assert.Contains("sound doorsOpen on soundSource0", lines);
        Assert.Contains("sound doorsClose on soundSource0", lines);
        Assert.Equal(1, Play.Stage);
        Assert.Equal(0, PlayerPrefs.GetInt("customerPressed"));
        // The coins counter keeps to the right edge.
        Assert.Equal(ScreenEdge.Right - 0.4f, Play.Find("CoinsCounter").transform.position.x, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ExitLeavesThePlayer()
    {
        var play = new Play("wait 3");
        Assert.Contains("ads: exit", play.Output("click BtnExit"));
        // Besides logging the exit, the click sets Game.Quit.
        Assert.True(play.Game.Quit);
    }

    [Fact]
    public void AnApprovedNoAdsPurchaseTurnsAdsOff()
    {
        var play = new Play("wait 3");
        Assert.Contains("store: initialized", play.Lines);
        StoreStandIn.ApprovePurchases(true);
        // With approval on, the purchase hides the banner and the no-ads button and drops the
        // interstitial on the way to stage 1.
        var lines = play.Output("click BtnNoAdd", "wait 0.6");
        Assert.Contains("store: purchase of disableads approved", lines);
        Assert.Contains("ads: banner hidden", lines);
        Assert.False(Play.Active("BtnNoAdd"));
        lines = play.Output("click BtnPlay", "wait 5");
        Assert.Equal(1, Play.Stage);
        Assert.DoesNotContain("ads: interstitial", lines);
    }

    [Fact]
    public void ARefusedPurchaseChangesNothing()
    {
        var play = new Play("wait 3");
        var lines = play.Output("click BtnNoAdd", "wait 0.6");
        Assert.Contains("store: purchase of disableads not paid", lines);
        Assert.DoesNotContain("ads: banner hidden", lines);
        Assert.True(Play.Active("BtnNoAdd"));
        // With the purchase refused, the interstitial still plays between start and lobby.
        Assert.Contains("ads: interstitial", play.Output("click BtnPlay", "wait 5"));
    }

    [Fact]
    public void AButtonFiresOncePerPressWithItsSoundAndAnimation()
    {
        var play = new Play("wait 3");
        var site = Play.Get<Button>("BtnSite");
        // With playSound on and a known key, the press plays coin on stream 0.
        site.playSound = true;
        site.sound = "coin";
        var lines = play.Output("down BtnSite", "wait 0.2");
        Assert.Contains("sound coin on soundSource0", lines);
        Assert.Single(lines, "ads: open site");
        // Scale differs from 1 while the press animation runs.
        Assert.NotEqual(1f, site.transform.localScale.x);

        // A second press while the animation runs is ignored; after it, a press counts again.
        Assert.DoesNotContain("ads: open site", play.Output("up", "click BtnSite"));
        // Half a second lets the animation end, so the scale is back to 1 and a new click counts.
        play.Do("wait 0.5");
        Assert.Equal(1f, site.transform.localScale.x);
        Assert.Contains("ads: open site", play.Output("click BtnSite"));
    }

    [Fact]
    public void AnOnUpButtonFiresOnRelease()
    {
        var play = new Play("wait 3");
        // With OnUp set, pressing down does nothing and the action fires on release.
        Play.Get<Button>("BtnRate").OnUp = true;
        Assert.DoesNotContain("ads: rate app", play.Output("down BtnRate"));
        Assert.Contains("ads: rate app", play.Output("up"));
    }

    [Fact]
    public void SoundsPlayOnTheirStreamsOnceAndAnUnknownKeyPlaysError()
    {
        var play = new Play(Play.ToLobby);
        // Footsteps play on soundSource2 and the greeting on soundSource0.
        Assert.Contains(play.Lines, l => l.StartsWith("sound steps") && l.EndsWith("on soundSource2"));
        Assert.Contains(play.Lines, l => l.StartsWith("sound hellow") && l.EndsWith("on soundSource0"));

        // A key already playing on its stream is not restarted.
        play.Do("click Cupboard", "wait 1.5");
        // Two tab clicks 0.6 seconds apart log btnNext only once.
        Assert.Single(play.Output("click TabButton2", "wait 0.6", "click TabButton0"), l => l.StartsWith("sound btnNext"));

        var close = Play.Get<Button>("ShopClose");
        close.playSound = true;
        // An unknown key logs its name and plays error on soundSource0 instead.
        close.sound = "noSuchSound";
        var lines = play.Output("click ShopClose");
        Assert.Contains("log: noSuchSound", lines);
        Assert.Contains("sound error on soundSource0", lines);
    }
}
