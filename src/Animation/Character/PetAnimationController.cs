/*
 * Adds nothing to BaseAnimationController; it only gives the pet its own controller type.
 */
using DRARITEC.Animation;
using UnityEngine;

namespace Animation.Character
{
    public class PetAnimationController : BaseAnimationController
    {
        
    }
}
