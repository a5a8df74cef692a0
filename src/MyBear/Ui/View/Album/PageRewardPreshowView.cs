/*
 * Shows the money a page reward will give as a plus-prefixed amount with the icon of its currency;
 * for example, Init(50, Currencies.Soft) shows "+50" with the soft icon.
 */
using MyBear.Store;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class PageRewardPreshowView : MonoBehaviour
    {
        [SerializeField]
        private Text _textMoney;
        [SerializeField]
        private GameObject _iconSoft;
        [SerializeField]
        private GameObject _iconHard;

        public void Init(int money, Currencies currency)
        {
            _textMoney.text = "+" + money;
            _iconHard.SetActive(currency == Currencies.Hard);
            _iconSoft.SetActive(currency == Currencies.Soft);
        }
    }
}
