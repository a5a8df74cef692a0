/*
 * Holds the text label and the button of a bonus element, for other code to fill in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class BonusView : MonoBehaviour
    {
        public Text Text;
        public Button Button;
    }
}
