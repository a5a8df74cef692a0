/*
 * Base window that does its setup in Start. If _showCurrency is set, it instantiates the currency
 * prefab as a child, keeps the soft and hard amounts in sync with money changes and fills both
 * straight away. It then wires Hide to every non-null additional close button. It also wires Hide
 * to the assigned close button, or, if none is assigned, to a child named CloseButton found by
 * name.
 */
using DRARITEC.Unity.Extensions;
using MyBear.GameState;
using MyBear.Store;
using MyBear.Ui;
using MyBear.UI.View.Currency;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class StandartWindow : Window
    {
        [SerializeField] private Button _buttonClose;
        [SerializeField] private Button[] _buttonsCloseAdditional;
        [SerializeField] private bool _parentalProtected = false;

        [SerializeField] private bool _showCurrency = false;

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        public Button CloseButton => _buttonClose;
        public Button[] CloseAdditional => _buttonsCloseAdditional;

        protected virtual void Start()
        {
            if (_showCurrency)
            {
                var currencyObject = Instantiate(PrefabProviderProxy.PrefabProvider.Currency, transform);
                var view = currencyObject.GetComponent<CurrencyView>();
                // Only the label of the currency that changed is refreshed, and any other value in
                // the notification is ignored. AddTo ties the subscription to the currency object,
                // so it ends when that object is destroyed.
                GameStateProvider.GameState.Money.MoneyChangedSubject.Subscribe(currencies =>
                {
                    switch (currencies)
                    {
                        case Currencies.Hard:
                            SetMoney(Currencies.Hard, view.Hard);
                            break;
                        case Currencies.Soft:
                            SetMoney(Currencies.Soft, view.Soft);
                            break;
                    }
                }).AddTo(view.gameObject);
                // Both amounts are written directly here, so the display shows current values
                // without waiting for a change notification.
                SetMoney(Currencies.Soft, view.Soft);
                SetMoney(Currencies.Hard, view.Hard);
            }

            // Null entries in the array are skipped rather than throwing.
            foreach (var button in _buttonsCloseAdditional)
            {
                if (button != null)
                {
                    button.onClick.AddListener(Hide);
                }
            }

            if (_buttonClose != null)
            {
                _buttonClose.onClick.AddListener(Hide);
                // Returning here means the name lookup runs only when no close button is assigned.
                // The additional buttons are wired either way.
                return;
            }

            // Fallback lookup. If no child named CloseButton exists, only a warning is logged and
            // the window gets no main close button.
            var btn = gameObject.FindChild("CloseButton");

            if (btn == null)
            {
                Debug.LogWarning("Отсутствует кнопка CloseButton");
            }
            else
            {
                // Assumes the child that was found carries a Button component.
                btn.GetComponent<Button>().onClick.AddListener(Hide);
            }
        }

        /// <summary>
        /// Writes the current amount of the given currency, converted with ToString, into the
        /// label.
        /// </summary>
        private void SetMoney(Currencies currency, Text text)
        {
            text.text = GameStateProvider.GameState.Money.GetMoneyVal(currency).ToString();
        }
    }
}
