/*
 * Shows one reward item. Init looks the item up by id through the injected ItemViewer, then writes
 * its name, optionally sets its icon and wires the button. Pressing the button raises OnViewReward
 * before ItemViewer is asked to view the item.
 */
using System;
using MyBear.ItemViewers;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class RewardItemView : SceneObject
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check even when nobody
        /// has subscribed.
        /// </summary>
        public event Action OnViewReward = () => {};

        [SerializeField] private Text _textItemName;
        [SerializeField] private bool _showCategoryIcon;
        [SerializeField] private Image _categoryIcon;
        [SerializeField] private Button _buttonGetReward;
        
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }
        
        [Dependency]
        public ItemViewer ItemViewer { get; set; }



        public void Init(string rewardId)
        {
            var item = ItemViewer.GetItem(rewardId);

            SetRewardItem(item);
        }

        /// <summary>
        /// The item keeps the type GetItem returned, and that same object goes to every ItemViewer
        /// call and is captured by the click handler.
        /// </summary>
        private void SetRewardItem<T>(T item)
        {
            _textItemName.text = ItemViewer.GetItemName(item);

            if (_showCategoryIcon)
            {
                _categoryIcon.sprite = ItemViewer.GetItemIcon(item);
            }

            // Clearing the listeners first stops repeated Init calls from stacking handlers for
            // earlier items on the same button.
            _buttonGetReward.onClick.RemoveAllListeners();
            _buttonGetReward.onClick.AddListener(() =>
            {
                OnViewReward();
                ItemViewer.ViewItem(item, false);
            });
        }
    }
}
