/*
 * Names seven ad networks as lowercase members numbered from zero.
 */
namespace CyraTo.Common
{
    public enum AdUnitNetwork
    {
        admob,
        yovoads,
        mobvista,
        unity,
        facebook,
        chartboost,
        vungle
    }
}
