/*
 * The settings of the tutorial steps, found by step id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.MyBearConfig.GameTutorial
{
    public class GameTutorialConfig : ScriptableObject
    {
        public List<TutorialStepConfig> Steps = new List<TutorialStepConfig>();
    }
}
