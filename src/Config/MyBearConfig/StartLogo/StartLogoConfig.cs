/*
 * The start logo's pictures and hint keys; one of each is picked at random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.MyBearConfig.StartLogo
{
    public class StartLogoConfig : ScriptableObject
    {
        public List<Sprite> Images = new List<Sprite>();
        public List<string> Hints = new List<string>();
    }
}
