/*
 * Controls one level button on the map. It shows or fades the marker, recolors the level text and
 * swaps between the received and not-received backgrounds. Fades are DOTween alpha tweens, and any
 * hiding happens in the tween's completion callback, so the object stays active until the fade has
 * finished.
 */
using DRARITEC.Unity.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Map
{
    public class MapButtonView : MonoBehaviour
    {
        [SerializeField] Image _marker;
        [SerializeField] Text _textLevel;

        [SerializeField] Image _bgReceived;
        [SerializeField] Image _bgNotReceived;

        public Button Button;
        public int Level;

        public GameObject BearPosition;

        public Image SingleChest;
        public Image FirstChest;
        public Image SecondChest;

        public void SetMarkerActive(bool active)
        {
            _marker.gameObject.SetActive(active);
        }

        public void FadeMarker(bool active, float duration)
        {
            _marker.gameObject.SetActive(true);
            var endValue = active ? 1 : 0;
            // Starts from the opposite alpha so the tween always covers the full range: 0 to 1
            // when showing and 1 to 0 when hiding.
            _marker.color = _marker.color.SetAlpha(active ? 0 : 1);
            var tweener = DOTween.ToAlpha(() => _marker.color, color => _marker.color = color, endValue, duration);
            if (!active)
            {
                tweener.OnComplete(() => _marker.gameObject.SetActive(false));
            }

        }

        public void SetTextLevelColor(Color color, float duration = 0f)
        {
            // A zero or negative duration sets the color at once; any positive duration tweens to
            // it.
            if (duration <= 0f)
            {
                _textLevel.color = color;
            }
            else
            {
                DOTween.To(() => _textLevel.color, c => _textLevel.color = c, color, duration);
            }
        }

        public void SetBgReceived(bool received)
        {
            _bgNotReceived.gameObject.SetActive(!received);
            _bgReceived.gameObject.SetActive(received);
        }

        /// <summary>
        /// Fades the received background in over the not-received one, which is hidden only after
        /// the fade completes.
        /// </summary>
        public void SetBgReceived(float duration)
        {
            _bgReceived.gameObject.SetActive(true);
            _bgReceived.color = _bgReceived.color.SetAlpha(0);
            DOTween.ToAlpha(() => _bgReceived.color, color => _bgReceived.color = color, 1, duration).OnComplete(() => _bgNotReceived.gameObject.SetActive(false));
        }
    }
}
