/*
 * A food store's button on the food square: the store's sprite, or its lock sprite while the store
 * opens at a level above the bear's, and the new-store mark while the store is new. A click clears
 * the mark and opens the store in the food store window.
 */
using MyBear.Eat;
using MyBear.Food;
using MyBear.GameState;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.FoodMarket
{
    public class FoodStoreButtonView : SceneObject
    {
        [SerializeField] private int _storeIndex;
        [SerializeField] private Button _button;
        [SerializeField] private Image _image;
        [SerializeField] private GameObject _newMark;

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        private FoodStoreSettings Store
        {
            get { return ConfigProviderProxy.ConfigProvider.EatConfig.FoodStores[_storeIndex]; }
        }

        private FoodParams FoodParams
        {
            get { return GameStateProvider.GameState.ItemsParams.FoodParams; }
        }

        private void Start()
        {
            var store = Store;
            _image.sprite = store.UnlockLevel > GameStateProvider.CurrentLevel ? store.LockSprite : store.StoreSprite;
            _newMark.SetActive(FoodParams.NewStoresContains(store.Name));
            _button.onClick.AddListener(OpenStore);
        }

        private void OpenStore()
        {
            FoodParams.RemoveNewStore(Store.Name);
            _newMark.SetActive(false);
            var foodMarketView = UiController.ShowWindow<FoodMarketView>(PrefabProviderProxy.PrefabProvider.FoodMarketWindow);
            foodMarketView.Init(_storeIndex);
        }
    }
}
