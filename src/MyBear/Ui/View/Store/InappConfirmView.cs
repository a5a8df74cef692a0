/*
 * Holds an InapImage, a CurrencyCount text and a CurrencyImage for a confirmation display.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Store
{
    public class InappConfirmView : MonoBehaviour
    {
        public Image InapImage;

        public Text CurrencyCount;

        public Image CurrencyImage;
    }
}
