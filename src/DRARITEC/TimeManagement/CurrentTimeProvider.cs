/*
 * Supplies the current time by reading UnbiasedTime.Instance.Now() on every access instead of
 * caching it.
 */
using System;
using MyBear.Game;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.Networking;

namespace DRARITEC.TimeManagement
{
    public class CurrentTimeProvider : ICurrentTimeProvider
    {
        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check; nothing shown here
        /// raises it.
        /// </summary>
        public event Action<long> OnOffsetChange = x => { };
        public DateTime CurrentTimeUtc { get { return UnbiasedTime.Instance.Now(); } }
        
    }
}
