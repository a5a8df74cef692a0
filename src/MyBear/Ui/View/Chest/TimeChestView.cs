/*
 * Holds a text and a list of buttons for the timed chest view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Chest
{
    public class TimeChestView : MonoBehaviour
    {
        public Text Text;

        public List<Button> Buttons;
    }
}
