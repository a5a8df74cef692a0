/*
 * Raises MovieEnd when the animator leaves the Base_Layer.Landing state, which lets the movie
 * controller start its next stage.
 */
using System;
using DRARITEC.Animation;
using MyBear.Extension;
using MyBear.GameState;
using UnityEngine;

namespace DRARITEC.MyBear.Movie
{
    public class RocketAnimationController : BaseAnimationController
    {
        public event Action MovieEnd;

        private readonly string state = "Base_Layer.Landing";

        private void Start()
        {
            Handler.AddLeaveHandler(state, EndHandler);
        }

        private void EndHandler()
        {
            MovieEnd.SafeInvoke();
        }
    }
}
