/*
 * Keeps the game state as JSON in PlayerPrefs. Item lists keep the concrete type of each item.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace MyBear.GameState
{
    public static class PlayerPrefsSerializer
    {
        private const string Key = "GameState";

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static void Save(GameState gameState)
        {
            if (gameState == null)
                return;
            PlayerPrefs.SetString(Key, JsonConvert.SerializeObject(gameState, Settings));
            PlayerPrefs.Save();
        }

        /// <summary>The saved state, or null when nothing was saved.</summary>
        public static GameState Load()
        {
            return PlayerPrefs.HasKey(Key) ? JsonConvert.DeserializeObject<GameState>(PlayerPrefs.GetString(Key), Settings) : null;
        }
    }
}
