/*
 * Shows one tutorial step's bubble. Init passes the step config's Key to Localize, which returns
 * the entry from UnityUi's Localization table, and writes the result into BubleText.
 */
using MyBear.LocalizationHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Tutorial
{

    public class TutorBubleView : MonoBehaviour, ILocalized
    {
        public Text BubleText;

        public void Init(global::Config.MyBearConfig.GameTutorial.TutorialStepConfig config)
        {
            BubleText.text = Localize(config.Key);
        }

        public string Localize(string key)
        {
            return UnityUi.Localization.Localization.Get(key);
        }
    }
}
