/*
 * Holds a buy button, the Price and DiscardPrice texts, and a TimerView for a store item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Store
{
    public class DefferredView : MonoBehaviour
    {
        public Button BuyButton;
        public Text Price;
        public Text DiscardPrice;
        public TimerView Timer;
    }
}
