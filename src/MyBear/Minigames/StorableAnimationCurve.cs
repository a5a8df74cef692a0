using UnityEngine;

namespace MyBear.Minigames
{
    /// <summary>
    /// Сериализуемая кривая анимации
    /// </summary>
    public class StorableAnimationCurve : ScriptableObject
    {
        public AnimationCurve Curve;
    }
}
