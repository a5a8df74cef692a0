/*
 * The window telling that an item is won by filling a block of album pages; Text shows the pages.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class AlbumBlockPagesView : MonoBehaviour
    {
        public Text Text;
    }
}
