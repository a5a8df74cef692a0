using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Core
{
    // The localization table: every key that the shipped configs and prefabs hand to a lookup has a text.
    public class LocalizationTests
    {
        [Fact]
        public void EveryKeyTheShippedDataLooksUpHasAText()
        {
            var root = Path.Combine(AppContext.BaseDirectory, "Assets");
            var table = JObject.Parse(File.ReadAllText(Path.Combine(root, "Resources", "Localization.json")));
            var missing = Directory.GetFiles(root, "*.json", SearchOption.AllDirectories)
                .SelectMany(f => ((JContainer)JToken.Parse(File.ReadAllText(f))).Descendants().OfType<JProperty>().Where(p => HoldsKey(Path.GetFileName(f), p)))
                .SelectMany(p => p.Value.Type == JTokenType.Array ? p.Value.Values<string>() : new[] { (string)p.Value })
                .Where(key => key != null && table[key] == null);
            Assert.Empty(missing);
        }

        // Localizer components, bonus windows, logo hints, minigames, items, tutorial steps and food stores hold keys.
        private static bool HoldsKey(string file, JProperty field)
        {
            switch (field.Name)
            {
                case "_key": case "BuyKey": case "HaveKey": case "Hints": case "LocKey": case "LocalizationKey": return true;
                case "Key": return file == "GameTutorialConfig.json";
                case "Description": return file == "UpgradableItemsConfig.json";
                case "_name": return field.Parent.Parent.Parent is JProperty stores && stores.Name == "FoodStores";
                default: return false;
            }
        }
    }
}
