/*
 * Represents one customization category button. It switches between normal and selected background
 * colors and shows a badge with the number of new items in the category.
 */
using MyBear.Character.Customization;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Customization
{
    public class CategoryButton : MonoBehaviour
    {
        [SerializeField]
        private Image _background;
        
        [SerializeField]
        private Color _color;
        
        [SerializeField]
        private Color _selectedColor;

        [Space]
        [SerializeField]
        private GameObject _iconNewItems;
        
        [SerializeField]
        private Text _textNewItems;
        
        [HideInInspector]
        public bool Costumes;
        
        [HideInInspector]
        public Categories Category;

        private int _newItems;
        
        public void Select()
        {
            _background.color = _selectedColor;
        }

        public void Deselect()
        {
            _background.color = _color;
        }

        /// <summary>
        /// A positive count shows the badge and stores the count. A count of zero or less hides the
        /// badge and leaves the stored count unchanged.
        /// </summary>
        public void SetNewItemsCount(int count)
        {
            if (count > 0)
            {
                _iconNewItems.SetActive(true);
                _textNewItems.text = count.ToString();
                _newItems = count;
                return;
            }

            _iconNewItems.SetActive(false);
        }

        /// <summary>
        /// Counts down as new items are seen: from 2 the text reads 1 and the badge stays visible,
        /// and from 1 it reads 0 and the badge hides.
        /// </summary>
        public void DecrementNewItemsCount()
        {
            _newItems--;
            
            _textNewItems.text = _newItems.ToString();
            
            if (_newItems > 0) return;
            
            _iconNewItems.SetActive(false);
        }
    }
}
