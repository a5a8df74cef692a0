/*
 * How often ads may be shown, as the ad server answers it at <server>/frequency.json: whether ads
 * are on, the minutes between two shows of each kind and the most shows of each kind in a session.
 * A new instance has ads off until a download turns them on. DownloadBannerFrequency hands on a
 * downloaded answer; when the server is not set or not reached it hands on nothing, so the
 * settings in force stay.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace QuaroLor
{
    [Serializable]
    public class FrequencySettings
    {
        private const string FileName = "frequency.json";

        public bool Enabled;
        public float IntervalBetweenBanners;
        public float IntervalBetweenVideos;
        public float IntervalBetweenExternals;
        public int MaxBannersPerSession;
        public int MaxVideosPerSession;
        public int MaxExternalsPerSession;

        public override string ToString()
        {
            return $"Enabled: {Enabled}, banners every {IntervalBetweenBanners} min (max {MaxBannersPerSession}), " +
                   $"videos every {IntervalBetweenVideos} min (max {MaxVideosPerSession}), " +
                   $"externals every {IntervalBetweenExternals} min (max {MaxExternalsPerSession})";
        }

        public static IEnumerator DownloadBannerFrequency(Action<FrequencySettings> onReceived)
        {
            var url = ServerFile(FileName);
            if (url == null)
            {
                Debug.LogWarning("[Banner] Ad server not set, frequency settings not downloaded");
                yield break;
            }

            var www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning($"[Banner] Frequency settings not downloaded from {url}: {www.error}");
                yield break;
            }

            FrequencySettings settings;
            try
            {
                settings = JsonConvert.DeserializeObject<FrequencySettings>(www.text);
            }
            catch (JsonException e)
            {
                Debug.LogWarning($"[Banner] Frequency settings unreadable: {e.Message}");
                yield break;
            }

            if (settings != null)
            {
                onReceived(settings);
            }
        }

        /// <summary>
        /// The address of a file on the ad server set on QuaroLorMain; an address that is already
        /// absolute stays as it is. Null when no server is set.
        /// </summary>
        internal static string ServerFile(string file)
        {
            if (file.Contains("://"))
            {
                return file;
            }

            var root = QuaroLorMain.Instance == null ? null : QuaroLorMain.Instance.ServerUrl;
            return string.IsNullOrEmpty(root) ? null : root.TrimEnd('/') + "/" + file;
        }
    }
}
