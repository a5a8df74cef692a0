/*
 * One deferred offer: it starts after InitAfter is bought, waits DelayTime seconds, then offers
 * Purchase for ShowTime seconds.
 */
using System;
using MyBear.Config.Purchases;

namespace Config.MyBearConfig.DefferredOffer
{
    [Serializable]
    public class DefferredSettings
    {
        public Purchase InitAfter;
        public Purchase Purchase;
        public int DelayTime;
        public int ShowTime;
    }
}
