/*
 * Marks the scene position for one character age; slots are ordered by Age so that the highest one
 * can be picked with Max.
 */
using System;
using MyBear.Config;
using UnityEngine;

namespace Animation.Character
{
	public class AgeSlot : MonoBehaviour, IComparable<AgeSlot>
	{
		public int Age;

		public int CompareTo( AgeSlot other )
		{
			return  Age.CompareTo(other.Age);
		}
	}
}
