/*
 * A trigger that reports whether it is inside a FaceObjectsPlace while touching no Obstacle. It
 * counts overlapping obstacles and records face presence from its trigger events.
 */
using MyBear.UI.View.Bathroom;
using UnityEngine;

namespace UI.View.Bathroom
{
    public class WathSweeper : MonoBehaviour
    {
        private bool _isUnderFace;
        private int _obstacles;
        

        public bool IsUnderFace
        {
            // For example, being over the face while one obstacle still overlaps gives false.
            get { return _isUnderFace && _obstacles == 0; } 
        }

        private void OnTriggerEnter(Collider coll)
        {
            if (IsObject<Obstacle>(coll))
            {
                _obstacles++;
            }

            if (IsObject<FaceObjectsPlace>(coll))
                _isUnderFace = true;

        }

        private void OnTriggerStay(Collider coll)
        {
            // Reasserts the flag every frame of contact, so leaving one face collider while still
            // inside another recovers.
            if (IsObject<FaceObjectsPlace>(coll))
                _isUnderFace = true;
        }

        private void OnTriggerExit(Collider coll)
        {
            if (IsObject<Obstacle>(coll))
            {
                _obstacles--;
                // The clamp keeps unmatched exits from driving the count below zero.
                if (_obstacles < 0)
                    _obstacles = 0;
            }

            if (IsObject<FaceObjectsPlace>(coll))
                _isUnderFace = false;
        }

        private bool IsObject<T>(Collider coll) where T : MonoBehaviour
        {
            return coll.GetComponent<T>() != null;
        }
    }
}
