/*
 * Kesha in the intro movie. Started like every MovieAnimator; FinishMovie emits once, and then
 * completes, when the animator leaves Kesha's Base_Layer.Landing state.
 */
using System;
using UniRx;

namespace DRARITEC.MyBear.Movie
{
	public class KeshaMovieAnimationController : MovieAnimator
	{
		private const string LandingState = "Base_Layer.Landing";

		private readonly Subject<Unit> _finishMovie = new Subject<Unit>();

		public IObservable<Unit> FinishMovie
		{
			get { return _finishMovie; }
		}

		private void Start()
		{
			Handler.AddLeaveHandler(LandingState, OnLandingEnd);
		}

		private void OnLandingEnd()
		{
			_finishMovie.OnNext(Unit.Default);
			_finishMovie.OnCompleted();
		}
	}
}
