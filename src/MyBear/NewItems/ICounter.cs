/*
 * Gives a new-item count and a UniRx Subject<int> for count changes.
 */
using UniRx;

namespace MyBear.NewItems
{
	public interface ICounter
	{
		Subject<int> SubjectCountChanged { get; }
		int GetNewItemsCount();
	}
}
