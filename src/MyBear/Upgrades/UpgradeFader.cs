/*
 * Holds the fader object that NewGradeEffectHandler turns off and on.
 */
using UnityEngine;

namespace MyBear.Upgrades
{
    public class UpgradeFader : MonoBehaviour
    {
        public GameObject Fader;
    }
}
