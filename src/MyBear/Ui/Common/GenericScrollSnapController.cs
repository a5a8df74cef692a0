/*
 * Drives an infinite scroll snap over a fixed row of items (the TItem children of the scroll's
 * content, one screen apart). When the scroll moves one screen, the item that left on the far side
 * is moved to the other end and reported through OnItemScrolled with the direction (+1 next,
 * -1 previous), so its owner can show the new neighbour's settings in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear.UI.Common.InfiniteScrollSnapRect;
using UnityEngine;

namespace MyBear.UI.Common
{
    public class GenericScrollSnapController<TItem, TSettings> where TItem : Component, IScrollSnapItem<TSettings>
    {
        private readonly InfiniteScrollSnapRectTouch _snapRect;
        private List<TItem> _items = new List<TItem>();
        private float _step;

        public event Action<int, TItem> OnItemScrolled = (direction, item) => { };

        public GenericScrollSnapController(InfiniteScrollSnapRectTouch snapRect)
        {
            _snapRect = snapRect;
            _snapRect.OnScreenChanged += OnScreenChanged;
        }

        public IEnumerable<TItem> Init(Vector2 canvasSize, float canvasScale)
        {
            _step = canvasSize.x;
            _snapRect.Init(_step, canvasScale);
            _items = _snapRect.Content.GetComponentsInChildren<TItem>(true)
                .OrderBy(i => i.transform.GetSiblingIndex()).ToList();
            PlaceItems();
            return _items;
        }

        public void StartFrom(int index, List<TSettings> settings)
        {
            var center = _items.Count / 2;
            for (var i = 0; i < _items.Count; i++)
            {
                var settingsIndex = ((index + i - center) % settings.Count + settings.Count) % settings.Count;
                _items[i].Init(settings[settingsIndex]);
            }
        }

        private void OnScreenChanged(int direction)
        {
            TItem item;
            if (direction > 0)
            {
                item = _items.First();
                _items.RemoveAt(0);
                _items.Add(item);
            }
            else
            {
                item = _items.Last();
                _items.RemoveAt(_items.Count - 1);
                _items.Insert(0, item);
            }

            PlaceItems();
            OnItemScrolled(direction, item);
        }

        private void PlaceItems()
        {
            var center = _items.Count / 2;
            for (var i = 0; i < _items.Count; i++)
            {
                var rectTransform = (RectTransform) _items[i].transform;
                rectTransform.anchoredPosition = new Vector2((i - center) * _step, rectTransform.anchoredPosition.y);
            }
        }
    }
}
