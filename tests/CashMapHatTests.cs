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
        int billsTotal = EngineHost.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith("dollar") && o.name.EndsWith("(Clone)"))
            .Sum(o => int.Parse(o.tag.Substring(6)));
        Assert.Equal(price, billsTotal);
        int customer1 = PlayerPrefs.GetInt("customer1"), customer2 = PlayerPrefs.GetInt("customer2");

        int paid = play.Pay().Lines.Count;
        var lines = play.Output("wait 4");
        Assert.Equal(price, PlayerPrefs.GetInt("coins"));
        Assert.Equal(price, Play.Get<SpriteNumber>("CoinsNumber").Value);
        Assert.Contains("sound coinFly on soundSource0", lines);
        play.Do("wait 4");
        Assert.Equal(4, PlayerPrefs.GetInt("customerPressed"));

        play.Do("wait 14");
        Assert.Equal(1, Play.Stage);
        Assert.Contains(play.Lines.Skip(paid), l => l.StartsWith("sound buyMan") || l.StartsWith("sound buyWoman"));
        int newCustomer = PlayerPrefs.GetInt("customer1");
        Assert.NotEqual(customer1, newCustomer);
        Assert.NotEqual(customer2, newCustomer);
        Assert.Equal(customer2, PlayerPrefs.GetInt("customer2"));
        Assert.Empty(EngineHost.Errors);
    }
}
