/*
 * Bonus on the runner track: taking it lets the character crash through walls of its kind for a while.
 */
using UnityEngine;

namespace MyBear.Runner
{
    public class Bonus : MonoBehaviour, IWallCrasher
    {
        [SerializeField]
        private WallCrasher _wallCrasher = WallCrasher.All;

        public WallCrasher WallCrasher
        {
            get { return _wallCrasher; }
        }

        public void ApplyBonus()
        {
            FindObjectOfType<BonusController>().Apply(this);
            gameObject.SetActive(false);
        }
    }
}
