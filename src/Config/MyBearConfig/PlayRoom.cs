/*
 * Playroom settings: the pictures the game console cycles through and the seconds between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Config.MyBearConfig
{
    [Serializable]
    public class PlayRoom
    {
        public float ConsoleImageChangeInterval;
        public List<Sprite> ConsoleImages = new List<Sprite>();
    }
}
