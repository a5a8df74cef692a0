using Assets.Scripts.Store;
using UnityEngine;

namespace MyBear.Eat
{
	public interface IEatable : IPurchaseable
	{
		Sprite Sprite { get; }
	}
}
