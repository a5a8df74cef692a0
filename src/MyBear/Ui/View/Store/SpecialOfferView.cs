/*
 * Shows two offers, and clicking either one raises it above an activated fader that covers the
 * other offer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Store
{
    public class SpecialOfferView : MonoBehaviour
    {
        public OfferView OfferView0;
        public OfferView OfferView1;

        public GameObject Fader;

        private void Start()
        {
            OfferView0.Button.onClick.AddListener(
                () => Fade(OfferView0.transform, OfferView1.transform));
            OfferView1.Button.onClick.AddListener(
                () => Fade(OfferView1.transform, OfferView0.transform));
        }

        private void Fade(Transform foreground, Transform background)
        {
            // Sibling order sets draw order in UI. Moving the background, then the Fader, then the
            // foreground to the end leaves the clicked offer on top, the Fader in the middle and
            // the other offer underneath, as long as all three share one parent.
            background.SetAsLastSibling();
            Fader.transform.SetAsLastSibling();
            foreground.SetAsLastSibling();

            Fader.SetActive(true);
        }
    }
}
