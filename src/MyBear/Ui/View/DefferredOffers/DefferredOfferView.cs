/*
 * Opens a deferred purchase offer when the button is clicked. Each click builds a new viewer from
 * the settings, the purchase and its price looked up by the purchase id, and shows it through the
 * standard offer controller. When the viewer reports success, the timer is disposed and this
 * object is deactivated.
 */
namespace MyBear.UI.View.DefferredOffers {
    using Config.Purchases;
    using Config.Purchases.ViewSettings;
    using Inap;
    using Purchases;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;

    public class DefferredOfferView : SceneObject {
        [Dependency]
        public PurchaseOfferControllerStandard PurchaseOfferControllerStandard { get; set;}

        [Dependency]
        public InappController InappController { get; set; }
        
        [SerializeField] private DefferredViewSettings _settings;
        [SerializeField] private Button _button;

        public Purchase Purchase;
        public TimerView Timer;

        private DefferedViewer _viewer;
        
        void Start() {
            _button.onClick.AddListener(() => {
                _viewer = new DefferedViewer(_settings, Purchase, InappController.GetPriceById(Purchase.Id));
                PurchaseOfferControllerStandard.ShowOffer(_viewer);
                _viewer.OnSucceeded = () => {
                    Timer.DisposeTimer();
                    gameObject.SetActive(false);
                };
            });
        }
    }
}
