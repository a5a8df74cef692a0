/*
 * Holds the start and end effect objects and the animator that NewGradeEffectHandler uses.
 */
using UnityEngine;

namespace MyBear.Upgrades
{
    public class UpgradeEffect : MonoBehaviour
    {
        public GameObject StartEffect;
        public GameObject EndEffect;

        public Animator Animator;
    }
}
