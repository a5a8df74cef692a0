/*
 * Enumerator routine with started and finished flags, a Break call and an exit value.
 */
using System.Collections;

namespace DRARITEC.Generic.Routines
{
	public interface IRoutine : IEnumerator
	{
		bool IsStarted { get; }
		bool IsFinished { get; }

		void Break();

		object ExitValue { get; }
	}
}
