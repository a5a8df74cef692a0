/*
 * Shows the message for a filled album page. Init inserts the page number at Message's {0}
 * placeholder, writes the money as "+" followed by the amount, and turns on only the icon that
 * matches the currency. Any currency other than Hard or Soft leaves both icons hidden.
 */
using MyBear.Store;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class PageRewardView : MonoBehaviour
    {
        private const string Message = "Страница {0} заполнена";

        [SerializeField]
        private Text _textMessage;
        [SerializeField]
        private Text _textMoney;
        [SerializeField]
        private GameObject _iconSoft;
        [SerializeField]
        private GameObject _iconHard;

        public void Init(int page, int money, Currencies currency)
        {
            _textMessage.text = string.Format(Message, page);
            _textMoney.text = "+" + money;
            _iconHard.SetActive(currency == Currencies.Hard);
            _iconSoft.SetActive(currency == Currencies.Soft);
        }
    }
}
