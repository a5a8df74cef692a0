/*
 * Number in a Text that counts up or down to its new value instead of jumping to it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Ui.Common
{
    /// <summary>
    /// Keeps the target in _value and the number on screen in _shown. AddValue tweens _shown
    /// linearly toward the target, while SetValue stops the tween and shows the target at once.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class AnimatedNumberText : MonoBehaviour
    {
        private Tweener _tweener;
        private float _shown;
        private int _value;

        private Text Text
        {
            get { return GetComponent<Text>(); }
        }

        public void SetValue(int value)
        {
            _tweener.Kill();
            _tweener = null;
            _value = value;
            Show(value);
        }

        public void AddValue(int delta, float duration)
        {
            _tweener.Kill();
            _value += delta;
            // Starting from _shown keeps a second call smooth: from 10, AddValue(5) halfway shows
            // 12.5 as "12" (Math.Round rounds halves to even), and another AddValue(5) then runs
            // from 12.5 to 20.
            _tweener = DOTween.To(() => _shown, Show, _value, duration)
                .SetEase(Ease.Linear)
                .OnComplete(() => _tweener = null);
        }

        private void Show(float value)
        {
            _shown = value;
            Text.text = ((int) Math.Round(value)).ToString();
        }
    }
}
