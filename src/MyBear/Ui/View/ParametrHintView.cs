/*
 * Holds the hint bubble's image and sprites and positions the bubble for the bear's age.
 */
using System.Collections.Generic;
using Animation.Character;
using DG.Tweening;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
	public class ParametrHintView : SceneObject
	{
		[SerializeField] Image _image;
		public Sprite Happiness;
		public Sprite Fatigue;
		public Sprite Purity;
		public List<Vector2> BubleAgePos;
		[SerializeField] float _slotDeltaValue = 30f;

		[Dependency]
		public AgeController AgeController { get; set; }

		public Image Sprite
		{
			get { return _image; }
		}

		/// <summary>
		/// Age is 1-based, so age 1 reads BubleAgePos[0]. The y value is shifted by the current
		/// slot's world y times _slotDeltaValue (30 by default); for example, y 0.5 adds 15.
		/// </summary>
		public void SetAgePos(int age)
		{
			
			Vector2 bubleAge = BubleAgePos[age - 1];
			float slotShift = AgeController.CurrentSlot.transform.position.y * _slotDeltaValue;
			bubleAge.Set(bubleAge.x, bubleAge.y + slotShift);
			transform.localPosition = bubleAge;

		}
	}
}
