/*
 * Exposes the button, image and text of one minigame tile, plus the Minigame config that
 * MinigamesView assigns when it builds the tile.
 */
using MyBear.Config.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Ui.View.Minigames
{
    public class MinigameButtonView : MonoBehaviour
    {
        [SerializeField] Button _button;
        [SerializeField] Image _image;
        [SerializeField] Text _text;

        public Button Button
        {
            get { return _button; }
        }

        public Image Image
        {
            get { return _image; }
        }

        public Text Text
        {
            get { return _text; }
        }

        public Minigame Minigame { get; set; }
    }
}
