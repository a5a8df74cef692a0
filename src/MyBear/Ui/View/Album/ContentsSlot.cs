/*
 * Album slot that marks itself as pasted by tinting its own Image with a serialized colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class ContentsSlot : AlbumSlotBase
    {
        [SerializeField] private Color _pastedColor;

        protected override void SetPasted()
        {
            GetComponent<Image>().color = _pastedColor;
        }
    }
}
