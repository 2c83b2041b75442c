// Stand-in for the YPlugins ads wrapper's AdUnitNetwork: the ad networks YSDK.AddNetwork can register.
namespace YPlugins.Common
{
    public enum AdUnitNetwork
    {
        admob,
        facebook,
        unity,
        chartboost
    }
}
