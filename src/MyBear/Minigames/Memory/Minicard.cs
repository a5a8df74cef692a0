/*
 * Small picture of the set being collected in the memory game: one per card of the set, in full colour once that
 * card is found, greyed until then.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Minigames.Memory
{
    [RequireComponent(typeof(Image))]
    public class Minicard : MonoBehaviour
    {
        [SerializeField]
        private Color _blackAndWhite = new Color(0.4f, 0.4f, 0.4f);

        public Image Image
        {
            get { return GetComponent<Image>(); }
        }

        public void SetBlackAndWhite(bool isBlackAndWhite)
        {
            var color = isBlackAndWhite ? _blackAndWhite : Color.white;
            color.a = Image.color.a;
            Image.color = color;
        }

        public Tweener Fade(bool show, float duration)
        {
            if (show)
            {
                var color = Image.color;
                color.a = 0f;
                Image.color = color;
            }

            return Image.DOFade(show ? 1f : 0f, duration);
        }
    }
}
