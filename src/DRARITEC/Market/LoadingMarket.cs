/*
 * Downloads a market bundle listed in a JSON manifest that maps file names to integer versions,
 * saves the changed files under the persistent data path, and reports the HTML entry page through
 * Done. LoadingFiles starts StartDownload, which fetches the manifest either from StreamingAssets
 * when offline or from _root plus the bundle identifier when online. It then runs DownLoadFiles,
 * which compares each version with a per-language map kept in PlayerPrefs and writes only newer
 * files. The updated map is handed back so it can be saved before Done is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;


namespace DRARITEC.Market
{
    public class LoadingMarket : MarketBase
    {
        [SerializeField] private bool _isLoatStart = false;

        [SerializeField] private string _root = "https://cdn.promo-studio.example";

        [SerializeField] protected string _file = "files.json";
        private string fileHtml;

        /// <summary>
        /// Raised after the last manifest entry is handled, with the name of the HTML entry file;
        /// MarketController builds the local page path from it.
        /// </summary>
        public event Action<string> Done;

        private void Start()
        {
            if(_isLoatStart)
                LoadingFiles();
        }

        public void LoadingFiles()
        {
            StartCoroutine(StartDownload());
        }

        /// <summary>
        /// A Russian system language maps to "ru" and every other language to "en". This value
        /// picks the download subfolder and the PlayerPrefs key, so each language keeps its own
        /// version map.
        /// </summary>
        private string Language => Application.systemLanguage == SystemLanguage.Russian ? "ru" : "en";

        private IEnumerator StartDownload()
        {
            var file = _file;
            file = string.Format("android_{0}", file);

            if (!string.IsNullOrEmpty(_folder ))
            {
                file = string.Format("{0}/{1}", _folder, file);
            }

            // Offline, a copy bundled in StreamingAssets is read; online, the path is prefixed
            // with _root and the application bundle identifier.
            var url = Application.internetReachability == NetworkReachability.NotReachable
                ? Path.Combine(Application.streamingAssetsPath, file)
                : string.Format("{0}/{1}/{2}", _root, Application.bundleIdentifier, file);

            var www = new WWW(url);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                var json = www.text;
                var files = JsonConvert.DeserializeObject<Dictionary<string, int>>(json);
                StartCoroutine(DownLoadFiles(files,
                    saved =>
                    {
                        // The saved map only gains entries for files that were written, so a
                        // failed or rejected file is fetched again on the next run.
                        PlayerPrefs.SetString("marketFiles_" + Language, JsonConvert.SerializeObject(saved));
                        Done?.Invoke(fileHtml);
                    }));
            }
            else
            {
                Debug.LogError(string.Format("File {0} not found", url));
            }
        }

        private IEnumerator DownLoadFiles(Dictionary<string, int> files, Action<Dictionary<string, int>> callback)
        {
            // Previously saved versions for the current language; empty on the first run, so every
            // file is downloaded.
            var marketFiles = new Dictionary<string, int>();
            if (PlayerPrefs.HasKey("marketFiles_" + Language))
                marketFiles = JsonConvert.DeserializeObject<Dictionary<string, int>>(PlayerPrefs.GetString("marketFiles_" + Language));

            // i counts handled entries, so whichever branch handles the last key fires the
            // callback.
            var i = 0;
            foreach (var key in files.Keys)
            {
                // The last key containing ".html" in iteration order becomes the page reported
                // through Done, even when it is skipped as unchanged.
                if (key.Contains(".html")) fileHtml = key;
                i++;
                // Example: a saved version of 3 and a manifest version of 3 skips the file, while
                // a manifest version of 4 downloads it again.
                if (marketFiles.ContainsKey(key) && marketFiles[key] >= files[key])
                {
                    Debug.LogWarning(string.Format("File {0} not change", key));
                    if (i >= files.Count)
                    {
                        callback.Invoke(marketFiles);
                    }

                    continue;
                }

                var url = key;
                if (key.Contains(".html"))
                {
                    // The HTML page is fetched from the folder root, while other files come from a
                    // language subfolder such as "Market/en/img.png".
                    url = string.Format("{0}/{1}", _folder, url);
                }
                else
                {
                    url = !string.IsNullOrEmpty(_folder)
                        ? string.Format("{0}/{1}/{2}", _folder, Language, url)
                        : string.Format("{0}/{1}", Language, url);
                }

                url = Application.internetReachability == NetworkReachability.NotReachable
                    ? Path.Combine(Application.streamingAssetsPath, url)
                    : string.Format("{0}/{1}/{2}", _root, Application.bundleIdentifier, url);

                var www = new WWW(url);
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("Finish download file: " + key);
                }
                else
                {
                    Debug.LogError(www.error);
                    if (i >= files.Count)
                    {
                        callback.Invoke(marketFiles);
                    }
                    continue;
                }

                
                byte[] fileBytes;
                if (key.Contains(".html"))
                {
                    var html = www.text;
                    // Swaps the class="en" and class="ru" attributes so the page matches the
                    // device language before it is saved.
                    html = Application.systemLanguage == SystemLanguage.Russian 
                        ? html.Replace("class=\"en\"", "class=\"ru\"")
                        : html.Replace("class=\"ru\"", "class=\"en\"");
                    fileBytes = System.Text.Encoding.UTF8.GetBytes(html);
                }
                else
                {
                    fileBytes = www.bytes;
               }
               

                // Every file, HTML included, is saved under _folder/Language, which is the path
                // MarketController loads the page from.
                var path = key;
                if (!string.IsNullOrEmpty( _folder))
                {
                    path = string.Format("{0}/{1}/{2}", _folder, Language, key);
                }

                var pathSave = string.Format("{0}/{1}", Application.persistentDataPath, path);
                // Skips keys whose resolved path leaves persistentDataPath, for example one
                // containing "../", without recording their version.
                if (!IsInsideFolder(Application.persistentDataPath, pathSave))
                {
                    Debug.LogError(string.Format("File {0} is outside of the data folder", key));
                    if (i >= files.Count)
                    {
                        callback.Invoke(marketFiles);
                    }
                    continue;
                }
                CreateDirectory(Path.GetDirectoryName(pathSave));

                var file = File.Create(pathSave);
                file.Write(fileBytes, 0, fileBytes.Length);
                file.Close();
                marketFiles[key] = files[key];

                if (i >= files.Count)
                {
                    callback.Invoke(marketFiles);
                }
            }
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // The trailing separator keeps a sibling such as "/data2" from matching the base
            // "/data". GetFullPath resolves "..", so "/data/Market/../../x" becomes "/x" and fails
            // the check.
            var root = Path.GetFullPath(baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        private void CreateDirectory(string directoryName)
        {
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }
    }
}
