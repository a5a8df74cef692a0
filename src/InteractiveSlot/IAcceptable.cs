/*
 * Item with a string Id that can be accepted through Accept.
 */
namespace InteractiveSlot
{
	public interface IAcceptable
	{
		string Id { get; }
		void Accept();
	}
}
