/*
 * Names four ad unit formats, numbered zero to three.
 */
namespace CyraTo.Common
{
    public enum AdUnitType
    {
        banner,
        interstitial,
        reward,
        native
    }
}
