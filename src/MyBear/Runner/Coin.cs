/*
 * Coin on the runner track; taken when the character runs into it.
 */
using UnityEngine;

namespace MyBear.Runner
{
    public class Coin : MonoBehaviour
    {
        public void OnPlayerCollision()
        {
            gameObject.SetActive(false);
        }
    }
}
