/*
 * Event grades Simple, End, Time and None, valued 0 to 3, so None is 3 rather than 0.
 */
namespace MyBear.Stat
{
	public enum GameEventsGrades
	{
		Simple,
		End,
		Time,
		None
	}
}
