/*
 * Shows minigame results (money, points, rounds and a new-record marker) along with an offer to
 * double the money. It raises OnClose, OnRestart and BuySoftMultiplier for outside code to handle.
 * Setting Money or Multiplier refreshes the multiplied amount, so they can be set in either order.
 * Restart unhooks the close handler first.
 */
using MyBear.Character.Actions;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class MinigameResultWindow : SceneObject
    {
        [SerializeField]
        Text _textMoney;

        [SerializeField]
        Text _textPoints;

        [SerializeField]
        Text _textRounds;

        [Space]  
        [SerializeField]
        GameObject _newRecord;

        [Space]
        [SerializeField]
        Button _buttonRestart;
        
        [Space]  
        [Header("X2 Offer")]
        [SerializeField]
        GameObject _x2OfferObject;

        [SerializeField]
        Text _textX2Money;

        [SerializeField]
        Button _buttonOfferX2;
        
        [Space]  
        [Header("X2 Offer Bought")]  
        [SerializeField]
        GameObject _x2OfferObjectBought;

        [SerializeField]
        Text _textX2MoneyBought;
        
        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event System.Action OnClose = () => { };
        public event System.Action OnRestart = () => { };
        public event System.Action BuySoftMultiplier = () => { };

        [Dependency]
        public ActionsHandler ActionsHandler { get; set; }

        int _softMoney;
        bool _multiplied;
        /// <summary>
        /// Defaults to 1, so until Multiplier is set the offer shows the plain amount.
        /// </summary>
        float _multiplier = 1f;

        public int Money
        {
            set
            {
                _textMoney.text = value.ToString("N0");
                _softMoney = value;
                SetMultipliedMoney();
            }
        }

        public int Points
        {
            set
            {
                _textPoints.text = value.ToString();
            }
        }

        public int Rounds
        {
            set
            {
                _textRounds.text = value.ToString();
            }
        }

        public float Multiplier
        {
            set
            {
                _multiplier = value;
                SetMultipliedMoney();
            }
        }

        /// <summary>
        /// True shows the bought panel, and false shows the purchase offer.
        /// </summary>
        public bool Multiplied
        {
            set
            {
                _multiplied = value;
                _x2OfferObject.SetActive(!value);
                _x2OfferObjectBought.SetActive(value);
            }
        }


        public GameObject NewRecord
        {
            get { return _newRecord; }
        }

        void Start()
        {
            // Needs a Window component on the same object; its Close is forwarded as OnClose.
            var window = GetComponent<Window>();
            window.Close += Close;

            _buttonRestart.onClick.AddListener(Restart);
            _buttonOfferX2.onClick.AddListener(OnButtonOfferX2Click);
        }

        void Close()
        {
            OnClose();
        }

        void Restart()
        {
            var window = GetComponent<Window>();
            // Unsubscribes before hiding, so that if hiding raises Close, OnClose does not fire
            // along with OnRestart.
            window.Close -= Close;
            window.Hide();

            OnRestart();
        }

        void OnButtonOfferX2Click()
        {
            BuySoftMultiplier();
        }

        private void SetMultipliedMoney()
        {
            // N0 rounds to whole units and groups digits by the current culture; for example, 1250
            // at multiplier 2 gives 2,500 with comma grouping.
            var multipliedMoney = (_softMoney*_multiplier).ToString("N0");

            _textX2Money.text = multipliedMoney;
            _textX2MoneyBought.text = multipliedMoney;
        }
    }
}
