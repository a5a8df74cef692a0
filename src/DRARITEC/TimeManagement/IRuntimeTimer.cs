/*
 * Contract to run actions after a float delay or at a DateTime, cancel them, and update.
 */
using System;

namespace DRARITEC.TimeManagement
{
	public interface IRuntimeTimer
	{
		void Cancel(Action action);
		void Invoke(Action action, float delay);
		void Invoke(Action action, DateTime endDateTime);
		void Update();
	}
}
