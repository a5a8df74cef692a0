/*
 * A piece of track holding its decor, obstacles, coins and bonus. DisableSegment either destroys a
 * runtime copy or resets and hides a placed segment.
 */
using UnityEngine;
using MyBear.Runner.Minigames;

namespace MyBear.Runner
{
    public class Segment : MonoBehaviour
    {
        public DecorController decorController;
        public GameObject obstacles;
        public GameObject coins;
        public GameObject Bonus;

        [System.NonSerialized]
        public float PositonX;
        [System.NonSerialized]
        public int Length;
        [System.NonSerialized]
        public int Difficulty;

        [System.NonSerialized]
        public string Decor;

            
        public void DisableSegment()
        {
            // Unity gives Instantiate copies names containing "(Clone)", and those are destroyed.
            // Other segments disable their decor, reactivate every child under "Obstacles", then
            // deactivate themselves.
            if(name.Contains("Clone"))
            {
                Destroy(gameObject);
            }
            else
            {
                decorController.DisableDecor();
                var childObs = transform.FindChild("Obstacles");
                foreach (Transform item in childObs)
                {
                    item.gameObject.SetActive(true);
                }
                gameObject.SetActive(false);
            }
        }

        PathRunner _path;
        public void SetPath(PathRunner path)
        {
            _path = path;
        }

        public PathRunner GetPath()
        {
            return _path;
        }
    }
}
