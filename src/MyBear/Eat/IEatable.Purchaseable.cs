using Assets.Scripts.Store;
using UnityEngine;

namespace MyBear.Eat
{
	public partial interface IEatable : IPurchaseable
	{
	}
}
