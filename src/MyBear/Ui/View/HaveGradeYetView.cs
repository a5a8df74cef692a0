/*
 * Exposes a timer and a text, and Close hides the StandartWindow component on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class HaveGradeYetView : MonoBehaviour
    {
        public TimerView TimerView;
        public Text Text;

        public void Close()
        {
            GetComponent<StandartWindow>().Hide();
        }
    }
}
