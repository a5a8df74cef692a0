using System;
using MyBear.Ui;
using UnityEngine;

namespace MyBear.UI.View.MultWindow
{
    public class GoTuMult : ParentProtectedAction
    {
        [SerializeField]
        private string _iosUrl = "example-cartoons/id0000000000?pt=000000&ct=ingame_showcase&mt=8";

        [SerializeField]
        private string _androidUrl = "com.example.cartoons&referrer=utm_source%3Dingame%26utm_campaign%3Dshowcase";

        public override Action ProtectedAction
        {
            get { return OpenUrl; }
        }

        private void OpenUrl()
        {
#if UNITY_ANDROID
            var url = "market://details?id=" + _androidUrl;
#else
            var url = "itms-apps://itunes.apple.com/app/" + _iosUrl;
#endif
            Application.OpenURL(url);
        }
    }
}
