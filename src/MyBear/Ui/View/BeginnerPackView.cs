/*
 * Offers the beginner pack through a set of buttons and removes those buttons once the pack is
 * owned. OnEnable checks the pack configured in CustomizationItemsConfig.PurchaseSettings and
 * either destroys the buttons or wires them to ShowOffer. ShowOffer builds a
 * PurchaseViewerStandard and hands it to PurchaseOfferControllerStandard. A successful purchase
 * calls HideButtonsInapBeginner, which sets _hidden so later enables do nothing.
 */
using System.Linq;
using MyBear.Character.Customization;
using MyBear.Config.Purchases;
using MyBear.Enums;
using MyBear.Inap;
using MyBear.Purchases;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class BeginnerPackView : SceneObject
    {
        [SerializeField]
        private Button[] _buttonsInapBeginner;

        private PurchaseViewerStandard _viewer;

        /// <summary>
        /// Set once the buttons are destroyed, so that later OnEnable calls return before using the
        /// array.
        /// </summary>
        private bool _hidden;
        
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }
        
        [Dependency]
        public InappController InappController { get; set; }
        
        [Dependency]
        public PurchaseOfferControllerStandard PurchaseOfferControllerStandard { get; set; }
        
        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        private PurchaseSettingsCustomizationItem PurchaseSettings
        {
            get { return ConfigProviderProxy.ConfigProvider.CustomizationItemsConfig.PurchaseSettings; }
        }

        private void OnEnable()
        {
            if (_hidden) return;
            
            // Listeners are removed before they are added, so repeated enables leave one ShowOffer
            // handler per button.
            foreach (var button in _buttonsInapBeginner)
            {
                button.onClick.RemoveListener(ShowOffer);
            }

            var purchaseSettings = PurchaseSettings;
            
            // An already owned pack gets no offer, and the buttons are destroyed instead of wired.
            if (InappController.IsPurchased(purchaseSettings.Purchase.Id))
            {
                HideButtonsInapBeginner();
                return;
            }

            foreach (var button in _buttonsInapBeginner)
            {
                button.onClick.AddListener(ShowOffer);
            }                
        }

        private void ShowOffer()
        {
            var purchaseSettings = PurchaseSettings;
            
            // A new viewer is built on each click, with the current price looked up by the pack's
            // purchase id.
            _viewer = new PurchaseViewerStandard(purchaseSettings.ViewSettings, purchaseSettings.Purchase, InappController.GetPriceById(purchaseSettings.Purchase.Id));
            _viewer.OnSucceeded = HideButtonsInapBeginner;
            // On accept the scene switches to the playroom. Each item id in the pack is then
            // resolved from the config and selected on the scene's CustomizationItemSelector,
            // saving after each item.
            _viewer.OnButtonAcceptClick = () =>
            {
                EnvironmentStateController.ChangeState(EnviromentEnum.Playroom);
                var itemSelector = FindObjectOfType<CustomizationItemSelector>();

                var pack = purchaseSettings.Purchase.ItemIds.Select(id => ConfigProviderProxy.ConfigProvider.CustomizationItemsConfig.GetItem(id));
                
                foreach (var item in pack)
                {
                    itemSelector.SelectItem(item);
                    itemSelector.SaveItems();
                }
            };
            
            PurchaseOfferControllerStandard.ShowOffer(_viewer);
        }

        private void HideButtonsInapBeginner()
        {
            _hidden = true;
            foreach (var button in _buttonsInapBeginner)
            {
                GameObject.Destroy(button.gameObject);
            }
        }
    }
}
