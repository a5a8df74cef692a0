/*
 * A food store window: lists the products of one of EatConfig's food stores with their prices and
 * buys a product through the food store on a click. A store above the bear's level shows its
 * locked panel with the level it opens at, and its products cannot be bought.
 */
using System.Collections.Generic;
using MyBear.GameState;
using MyBear.Store;
using MyBear.Storer;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.FoodMarket
{
    public class FoodMarketView : SceneObject, IInitable<int>
    {
        [SerializeField] private Text _title;
        [SerializeField] private RectTransform _root;
        [SerializeField] private FastUsageView _productTemplate;
        [SerializeField] private FoodMarketLockedPanel _lockedPanel;

        private readonly List<GameObject> _products = new List<GameObject>();

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public BaseStoreController BaseStoreController { get; set; }

        public int Settings { get; set; }

        public void Init(int storeIndex)
        {
            Reset();
            Settings = storeIndex;
            var store = ConfigProviderProxy.ConfigProvider.EatConfig.FoodStores[storeIndex];
            var locked = store.UnlockLevel > GameStateProvider.CurrentLevel;
            _title.text = store.LocalizedName;
            _lockedPanel.gameObject.SetActive(locked);
            if (locked)
                _lockedPanel.Loc.Localize(store.UnlockLevel.ToString());

            foreach (var eatable in store.StoreProducts)
            {
                var product = Instantiate(_productTemplate, _root);
                product.gameObject.SetActive(true);
                product.ItemImage.sprite = eatable.Sprite;
                product.CountText.text = eatable.Price.ToString();
                product.CurrencyHard.gameObject.SetActive(eatable.Currency == Currencies.Hard);
                product.CurrencySoft.gameObject.SetActive(eatable.Currency == Currencies.Soft);
                product.Button.interactable = !locked;
                product.Button.onClick.AddListener(() => BaseStoreController.FoodStore.Buy(eatable));
                _products.Add(product.gameObject);
            }
        }

        public void Reset()
        {
            _products.ForEach(Destroy);
            _products.Clear();
        }
    }
}
