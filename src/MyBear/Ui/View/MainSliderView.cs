/*
 * Groups a slider with the front and back images that get recolored with it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class MainSliderView : MonoBehaviour
    {
        public Slider Slider;
        
        public Image Front;
        public Image Back;
    }
}
