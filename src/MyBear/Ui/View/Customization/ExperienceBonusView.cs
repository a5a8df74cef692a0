/*
 * Holds the localization keys and text fields that CustomizationWindow fills in when it opens the
 * bonus popup.
 */
namespace MyBear.UI.View.Customization
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ExperienceBonusView : MonoBehaviour
    {
        public string BuyKey;
        public string HaveKey;
        public Text TextBonusBought;
        public Text BonusText;
    }
}
