/*
 * The deferred offers (the first is the cheap one, the last the dear one of the A/B test) and the delay
 * in seconds before the offers start again after the A/B test.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.MyBearConfig.DefferredOffer
{
    public class DefferredOfferConfig : ScriptableObject
    {
        public List<DefferredSettings> DefferredSettings = new List<DefferredSettings>();
        public int ABdelay;
    }
}
