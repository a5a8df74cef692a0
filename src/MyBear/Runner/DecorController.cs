/*
 * Decor sets of a runner track segment, one child each; the segment shows the one named for it.
 */
using UnityEngine;

namespace MyBear.Runner
{
    public class DecorController : MonoBehaviour
    {
        public void ShowDecor(string decor)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(child.name == decor);
            }
        }

        public void DisableDecor()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
