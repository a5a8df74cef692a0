/*
 * Declares no members; all its behaviour comes from MovieAnimator.
 */
using DRARITEC.Animation;
using DRARITEC.MyBear;
using MyBear.Extension;
using MyBear.GameState;
using UnityEngine;

namespace DRARITEC.MyBear.Movie
{
	public class TsypaAnimationController : MovieAnimator
	{
		
	}
}
