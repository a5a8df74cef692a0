/*
 * Texts by key. The table is the JSON object {"KEY": "text"} in the Resources text asset
 * "Localization", read on first use; a key with no text gives the key itself.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace UnityUi.Localization
{
    public static class Localization
    {
        private static Dictionary<string, string> _table;

        public static string Get(string key)
        {
            if (_table == null)
            {
                var asset = Resources.Load<TextAsset>("Localization");
                _table = asset != null
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text)
                    : new Dictionary<string, string>();
            }

            string text;
            return key != null && _table.TryGetValue(key, out text) ? text : key;
        }
    }
}
