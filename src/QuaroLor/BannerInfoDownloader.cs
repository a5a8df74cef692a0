/*
 * Downloads the list of in-house ads from <server>/banners.json (a JSON array of BannerInfo),
 * downloads into the PictureCache each picture not cached yet, and then gives the list to the
 * storage. When the list cannot be had the storage keeps what it has.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace QuaroLor
{
    /// <summary>
    /// Coroutine that refreshes the in-house ad list. It fetches the list from the ad server, drops
    /// unusable entries, fetches each uncached picture one after another into PictureCache, and
    /// only then hands the list to the storage. A failure before the pictures ends the coroutine
    /// without touching the storage, which then keeps its earlier list. Such failures are no
    /// server, a download error, or unreadable or null JSON.
    /// </summary>
    public static class BannerInfoDownloader
    {
        private const string FileName = "banners.json";

        public static IEnumerator DownloadBannerInfo(BannerStorage storage)
        {
            var url = FrequencySettings.ServerFile(FileName);
            // ServerFile gives null when no ad server is set on QuaroLorMain.
            if (url == null)
            {
                yield break;
            }

            var www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning($"[Banner] Banner info not downloaded from {url}: {www.error}");
                yield break;
            }

            List<BannerInfo> banners;
            try
            {
                banners = JsonConvert.DeserializeObject<List<BannerInfo>>(www.text);
            }
            catch (JsonException e)
            {
                Debug.LogWarning($"[Banner] Banner info unreadable: {e.Message}");
                yield break;
            }

            if (banners == null)
            {
                yield break;
            }

            // Entries without an id or a picture address are dropped, since the cache and the
            // storage find an ad's picture by that address.
            banners.RemoveAll(b => b == null || string.IsNullOrEmpty(b.Id) || string.IsNullOrEmpty(b.Picture));
            foreach (var banner in banners)
            {
                if (PictureCache.Has(banner.Picture))
                {
                    continue;
                }

                var pictureUrl = FrequencySettings.ServerFile(banner.Picture);
                var picture = new WWW(pictureUrl);
                yield return picture;

                // A failed picture is only logged. Its ad still goes to the storage, which passes
                // over it until its picture is cached.
                if (string.IsNullOrEmpty(picture.error))
                {
                    PictureCache.Save(banner.Picture, picture.bytes);
                }
                else
                {
                    Debug.LogWarning($"[Banner] Picture not downloaded from {pictureUrl}: {picture.error}");
                }
            }

            Debug.Log($"[Banner] Banner info received: {banners.Count} ads");
            storage.SetBanners(banners);
        }
    }
}
