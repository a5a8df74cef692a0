/*
 * Extension methods that decide whether two store items describe the same thing by comparing their
 * fields one by one.
 */
using MyBear.Eat;
using UnityEngine.UI;

namespace Assets.Scripts.Extension
{
	public static class Extension
	{
	    /// <summary>
	    /// Also requires the comparer to have no Reward, while the target's Reward is not checked,
	    /// so a.IsMatching(b) and b.IsMatching(a) can give different results.
	    /// </summary>
	    public static bool IsMatching(this Eatable target, Eatable comparer)
	    {
	        return target.IsPlateSpriteEnabled == comparer.IsPlateSpriteEnabled &&
	               target.Sprite == comparer.Sprite &&
	               target.Price == comparer.Price &&
	               target.Name == comparer.Name &&
	               target.Id == comparer.Id &&
	               target.Potion == comparer.Potion &&
	               target.Currency == comparer.Currency &&
                   target.IsStoreButton == comparer.IsStoreButton &&
                   comparer.Reward == null;
	    }

	    /// <summary>
	    /// Compares the name, the three store sprites, the unlock level and the sound with ==, so
	    /// every one of them must be equal.
	    /// </summary>
	    public static bool IsMatching(this Eat.FoodStoreItemSettings target, Eat.FoodStoreItemSettings comparer)
	    {
	        return target.Name == comparer.Name &&
                   target.StoreSprite == comparer.StoreSprite &&
                   target.UnlockLevel == comparer.UnlockLevel &&
                   target.StoreDecorSprite == comparer.StoreDecorSprite &&
                   target.StoreLockSprite == comparer.StoreLockSprite &&
                   target.Sound == comparer.Sound;
	    }
	}
}
