// Stand-in for the Appodeal ads SDK client (AppodealAds.Unity): the game asks for a client and calls nothing on it;
// no ad is ever shown.
namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient { }
}

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : AppodealAds.Unity.Common.IAppodealAdsClient { }
}
