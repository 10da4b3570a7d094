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

        var lines = play.Pay().Output("wait 5");
        Assert.Equal(price, PlayerPrefs.GetInt("coins"));
        Assert.Equal(price, Play.Get<SpriteNumber>("CoinsNumber").Value);
        Assert.Contains("sound coinFly on soundSource0", lines);
        Assert.Equal(4, PlayerPrefs.GetInt("customerPressed"));

        lines = play.Output("wait 16");
        Assert.Equal(1, Play.Stage);
        Assert.Contains(lines, l => l.StartsWith("sound buyMan") || l.StartsWith("sound buyWoman"));
        int newCustomer = PlayerPrefs.GetInt("customer1");
        Assert.NotEqual(customer1, newCustomer);
        Assert.NotEqual(customer2, newCustomer);
        Assert.Equal(customer2, PlayerPrefs.GetInt("customer2"));
        Assert.Empty(EngineHost.Errors);
    }
}
