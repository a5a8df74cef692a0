/*
 * One tutorial step's settings: bubble text key, bubble kind, tutorial food ids (comma list) and the
 * bear's animator trigger ("" for none).
 */
using System;

namespace Config.MyBearConfig.GameTutorial
{
    [Serializable]
    public class TutorialStepConfig
    {
        public int Id;
        public string Key;
        public StepType StepType;
        public string ItemsId;
        public string AnimKey;
    }
}
