/*
 * Fills a reward panel. It shows the new-page count, or hides both the label and the pages object
 * when the count is zero or less, then spawns one reward item per id under the root. Clicking any
 * item's view-reward hides the Window on this same GameObject and raises OnViewReward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUi.Localization;

namespace MyBear.UI.View.Album
{
    public class BlockRewardView : MonoBehaviour
    {
        public event Action OnViewReward = delegate { };
        [SerializeField] private UiTextCodeLocalizer _textNewPages;
        [SerializeField] private GameObject _pagesObject;
        [SerializeField] private RectTransform _root;
        [SerializeField] private RewardItemView _prefabRewardItem;

        public void Init(IEnumerable<string> rewardIds, int newPages)
        {
            if (newPages > 0)
                _textNewPages.Localize(newPages.ToString());
            else
            {
                _textNewPages.gameObject.SetActive(false);
                _pagesObject.SetActive(false);
            }
            foreach (var rewardId in rewardIds)
            {
                var rewardItem = Instantiate(_prefabRewardItem, _root);
                rewardItem.Init(rewardId);
                // Nothing is cleared first, so calling Init again adds a second set of items, each
                // with its own handler.
                rewardItem.OnViewReward += () =>
                {
                    GetComponent<Window>().Hide();
                    OnViewReward();
                };
            }
        }
    }
}
