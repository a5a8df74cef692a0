/*
 * A trigger on the shower head that reports entering and leaving a ShowerZone and starts fading
 * every Soapsud it touches. It counts those fades in SweepCount, which Shower reads to decide
 * whether the shower is finished.
 */
using UnityEngine;
using System;

namespace MyBear.UI.View.Bathroom
{
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(Rigidbody))]
    public class ShowerSweeper : MonoBehaviour
    {
        /// <summary>
        /// The no-op default lets triggers fire safely before a handler is assigned.
        /// </summary>
        private Action<bool> _showerTaken = a => { };
        private int _sweepCount;

        public Action<bool> ShowerTaken
        {
            get { return _showerTaken; }
            set { _showerTaken = value; }
        }

        public int SweepCount { get { return _sweepCount; } }

        public void ResetSweepCount()
        {
            _sweepCount = 0;
        }

        private void OnTriggerEnter(Collider coll)
        {
            TakeShower(coll, true);
            FadeSoapsud(coll);
        }

        private void OnTriggerExit(Collider coll)
        {
            TakeShower(coll, false);
        }

        private void TakeShower(Collider coll, bool isShowerAbove)
        {
            var showerZone = coll.GetComponent<ShowerZone>();
            if (showerZone != null)
            {
                if (isShowerAbove)
                    _sweepCount = 0;
                _showerTaken(isShowerAbove);
            }                
        }

        private void FadeSoapsud(Collider coll)
        {
            var soapsud = coll.GetComponent<Soapsud>();
            if (soapsud != null)
            {
                soapsud.StartFade();
                _sweepCount++;
            }
        }
    }
}
