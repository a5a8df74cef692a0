/*
 * Holds the petting-by-swipe settings: how far the finger must move (screen pixels) to start the loving
 * animation, and the interval in seconds between petting actions and before an idle swipe ends.
 */
using UnityEngine;

namespace Config.MyBearConfig.Animation
{
    public class AnimationConfig : ScriptableObject
    {
        public float SwipeDelta;
        public float SwipeInterval;
    }
}
