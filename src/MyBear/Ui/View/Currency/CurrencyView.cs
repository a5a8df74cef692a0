/*
 * Holds the text fields that display soft and hard currency.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Currency
{
    public class CurrencyView :MonoBehaviour
    {
        public Text Soft;
        public Text Hard;
    }
}
