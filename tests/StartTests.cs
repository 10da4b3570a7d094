using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void PlayRunsTheDoorsAndReachesTheLobby()
    {
        var play = new Play("wait 3");
        Assert.Equal(ScreenEdge.Right - 0.2f, Play.Find("BtnSite").transform.position.x, 3);
        Assert.Equal(ScreenEdge.Left + 0.2f, Play.Find("BtnExit").transform.position.x, 3);
        play.Do("click BtnPlay", "wait 4");
        Assert.Contains("sound doorsOpen on soundSource0", play.Lines);
        Assert.Equal(1, Play.Stage);
        Assert.Equal(0, PlayerPrefs.GetInt("customerPressed"));
        Assert.Empty(EngineHost.Errors);
    }
}
