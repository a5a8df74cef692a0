// Stand-in for the Appodeal ads SDK client (AppodealAds.Unity): the game's client factory can make one, but nothing
// asks it for one or calls anything on it; no ad is ever shown.
namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient { }
}

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : AppodealAds.Unity.Common.IAppodealAdsClient { }
}
