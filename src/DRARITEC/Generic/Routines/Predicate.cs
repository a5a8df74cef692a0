/*
 * Parameterless delegate returning a bool, distinct from System.Predicate<T>.
 */
namespace DRARITEC.Generic.Routines
{
	public delegate bool Predicate();
}
