/*
 * Limits the new-items badge to one category by overriding the count source and the change stream
 * that NewItemsView uses.
 */
using MyBear.Enums;
using MyBear.NewItems;

namespace MyBear.UI.View.NewItems
{
    public class NewItemsCategoryView : NewItemsView
    {
        [UnityEngine.SerializeField] Categories _category;

        protected override UniRx.Subject<int> SubjectCountChanged
        {
            get { return NewItemsCounter.GetSubjectCountChanged(_category); }
        }

        protected override int GetCount()
        {
            return NewItemsCounter.GetNewItemsCount(_category);
        }

        /// <summary>
        /// Maps an environment to its item category, and any other value throws
        /// ArgumentOutOfRangeException. The base class reads the change stream only once, when it
        /// subscribes at Start, so changing the category after that does not resubscribe the badge.
        /// </summary>
        public void SetCategoryByEnvironment(EnviromentEnum environment)
        {
            switch (environment)
            {
                case EnviromentEnum.Kitchen:
                    _category = Categories.Kitchen;
                    break;
                case EnviromentEnum.Playroom:
                    _category = Categories.PlayRoom;
                    break;
                case EnviromentEnum.Bathroom:
                    _category = Categories.Bathroom;
                    break;
                case EnviromentEnum.Bedroom:
                    _category = Categories.Bedroom;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("environment");
            }
        }
    }
}
