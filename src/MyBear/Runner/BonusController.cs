/*
 * Bonus in force on the runner: which walls the character crashes through instead of stopping, for a set time
 * after the bonus was taken.
 */
using System.Collections;
using UnityEngine;

namespace MyBear.Runner
{
    public class BonusController : MonoBehaviour
    {
        [SerializeField]
        private float _duration = 5f;

        private Coroutine _timer;

        public bool SmallWallCrash { get; private set; }

        public bool BigWallCrash { get; private set; }

        public void Apply(IWallCrasher bonus)
        {
            SmallWallCrash = bonus.WallCrasher != WallCrasher.Big;
            BigWallCrash = bonus.WallCrasher != WallCrasher.Small;

            if (_timer != null)
            {
                StopCoroutine(_timer);
            }
            _timer = StartCoroutine(EndBonus());
        }

        private IEnumerator EndBonus()
        {
            yield return new WaitForSeconds(_duration);
            SmallWallCrash = false;
            BigWallCrash = false;
            _timer = null;
        }
    }
}
