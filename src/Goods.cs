/*
 * Enumerates what a shop item does and how it is paid for, as Slot reads them.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public enum GoodsFunction
{
    lobbyBackground,
    lobbyCuppoard,
    lobbyFlowers,
    lobbyReception,
    giveCoins,
    openTextile,
    Cloth,
    FullApp
}
public enum GoodsType
{
    Regular,
    ForAdd,
    ForRealMoney,
    ForFullApp
}
