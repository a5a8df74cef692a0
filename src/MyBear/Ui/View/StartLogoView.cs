/*
 * Scene-bound holder for an image, a hint text and a slider.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class StartLogoView : SceneObject
    {
        public Image Image;
        public Text Hint;
        public Slider Slider;
    }
}
