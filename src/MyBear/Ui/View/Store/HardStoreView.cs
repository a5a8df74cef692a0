/*
 * Groups references for the hard store screen: the Root, OfferView and AdsOffTitle objects, an
 * Info text, an InappConfirmView and two OfferViews.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Store
{
    public class HardStoreView : MonoBehaviour
    {
        public GameObject Root;
        public GameObject OfferView;
        public GameObject AdsOffTitle;
        public Text Info;
        public InappConfirmView InappConfirmView;
        public OfferView ScaledConsumable;
        public OfferView ScaledNonConsumable;
    }
}
