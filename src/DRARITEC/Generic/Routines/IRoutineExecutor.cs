/*
 * Starts an enumerator or an existing routine, returning an IRoutine handle, and stops a routine.
 */
using System.Collections;

namespace DRARITEC.Generic.Routines
{
	public interface IRoutineExecutor
	{
		IRoutine StartRoutine(IEnumerator routine);
		IRoutine StartRoutine(IRoutine routine);
		void StopRoutine(IRoutine routine);
	}
}
