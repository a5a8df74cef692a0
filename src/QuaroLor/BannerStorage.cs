/*
 * Holds the in-house ads of the last downloaded list and gives them out in turn, videos and
 * picture banners each in their own round. Only an ad whose picture is cached can be shown.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuaroLor
{
    public class BannerStorage
    {
        private List<BannerInfo> _banners = new List<BannerInfo>();
        private int _nextBanner;
        private int _nextVideo;

        public void SetBanners(List<BannerInfo> banners)
        {
            _banners = banners;
        }

        public bool HasVideoToShow()
        {
            return Ready(true).Any();
        }

        public bool HasBannerToShow()
        {
            return Ready(false).Any();
        }

        public Banner GetVideoToShow()
        {
            return Next(true, ref _nextVideo);
        }

        public Banner GetBannerToShow()
        {
            return Next(false, ref _nextBanner);
        }

        private List<BannerInfo> Ready(bool video)
        {
            return _banners.Where(b => b.Video == video && PictureCache.Has(b.Picture)).ToList();
        }

        private Banner Next(bool video, ref int index)
        {
            var ready = Ready(video);
            if (ready.Count == 0)
            {
                return null;
            }

            var info = ready[index % ready.Count];
            index++;
            var picture = PictureCache.Load(info.Picture);
            return picture == null ? null : new Banner(info, picture);
        }
    }
}
