/*
 * Window for a bought sticker pack; it only exposes its serialized image and texts, which
 * StickerStoreView fills after opening it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class StickerPackBoughtView : MonoBehaviour
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Text _textNumber;
        [SerializeField]
        private Text _textName;

        public Image Image { get { return _image; } }
        public Text TextNumber { get { return _textNumber; } }
        public Text TextName { get { return _textName; } }
    }
}
