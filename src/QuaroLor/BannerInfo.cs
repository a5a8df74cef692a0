/*
 * One in-house ad as the ad server lists it: its id, its picture (an address, absolute or relative
 * to the server), the page opened on a click, and whether it is a video ad.
 */
using System;

namespace QuaroLor
{
    [Serializable]
    public class BannerInfo
    {
        public string Id;
        public string Picture;
        public string Url;
        public bool Video;
    }
}
