/*
 * Purchase slot view for a sticker-pack offer, adding texts for pack count, sticker count and
 * name, plus an image.
 */
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class PurchaseSlotViewPack : BasePurchaseSlotView
    {
        public Text TextPackCount;
        public Text TextStickerCount;
        public Text TextName;
        public Image Image;
    }
}
