/*
 * Table-of-contents tile with three states, set by its Init methods: an open page showing its
 * number and images, a locked page showing only its number, and a reward tile with the number
 * hidden. SetSelected toggles only the highlight background, independent of the state.
 */
using MyBear.Config.Album;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class ContentsPage : AlbumPageBase
    {
        [SerializeField] private Text _textNumber;
        [SerializeField] private GameObject _bgSelected;
        [SerializeField] private GameObject _lock;
        [SerializeField] private GameObject _reward;

        [SerializeField] private Button _button;
        public Button Button
        {
            get { return _button; }
        }

        public void Init(Page page, int pageNumber)
        {
            _textNumber.text = pageNumber.ToString(); 
            _lock.SetActive(false);
            _reward.SetActive(false);
            // Only open pages get images through the AlbumPageBase helper; closed pages and reward
            // tiles stay empty.
            InstantiateImages(page);
        }

        public void InitAsClosed(int pageNumber)
        {
            _textNumber.text = pageNumber.ToString();
            _lock.SetActive(true);
            _reward.SetActive(false);
        }
         public void InitAsReward()
         {
             // Init and InitAsClosed never reactivate the number text, so it stays hidden on a
             // tile once this has run.
             _textNumber.gameObject.SetActive(false);
             _lock.SetActive(false);
             _reward.SetActive(true);
         }

        public void SetSelected(bool selected)
        {
            _bgSelected.SetActive(selected);
        }
    }
}
