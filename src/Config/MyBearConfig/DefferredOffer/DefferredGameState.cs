/*
 * The saved state of the current deferred offer: which offer, when it was started, when it was shown
 * and when its showing ends, and the A/B test stage.
 */
using System;
using MyBear.DefferedOffer;

namespace Config.MyBearConfig.DefferredOffer
{
    public class DefferredGameState
    {
        public DefferredSettings Settings;
        public DateTime InitedTime;
        public DateTime StartShowTime;
        public DateTime EndTime;
        public State State { get; set; }
    }
}
