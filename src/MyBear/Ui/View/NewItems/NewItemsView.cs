/*
 * Shows a badge with the number of new items and hides it when the count is zero or less. At Start
 * it subscribes to the count-change stream, tied to this object's lifetime through AddTo, and then
 * sets the current count. Subclasses can replace both sources.
 */
using MyBear.NewItems;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.NewItems
{
    public class NewItemsView : SceneObject
    {
        [SerializeField] protected GameObject _counter;

        [SerializeField] protected Text _text;

        [Dependency] public global::MyBear.NewItems.NewItemsCounter NewItemsCounter { get; set; }

        protected virtual Subject<int> SubjectCountChanged
        {
            get { return NewItemsCounter.SubjectCountChanged; }
        }

        private void Start()
        {
            Init();
            SetCount(GetCount());
        }

        protected void Init()
        {
            SubjectCountChanged.Subscribe(SetCount).AddTo(this);
        }

        protected virtual int GetCount()
        {
            return NewItemsCounter.GetNewItemsCount();
        }

        /// <summary>
        /// The text updates only for positive counts; at zero the old number stays but the counter
        /// is hidden.
        /// </summary>
        protected void SetCount(int count)
        {
            if (count > 0)
            {
                _counter.SetActive(true);
                _text.text = count.ToString();
            }
            else
            {
                _counter.SetActive(false);
            }
        }
    }
}
