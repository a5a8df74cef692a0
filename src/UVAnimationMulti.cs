/*
 * Lets the atlas animation follow one chosen transform component of the animated node, which can
 * be local position, Euler rotation or scale on a single axis, instead of only its local X
 * position.
 */
using UnityEngine;

class UVAnimationMulti: UVAnimation {
	public enum AnimatedAttribute
	{
		TranslateX,
		TranslateY,
		TranslateZ,
		RotateX,
		RotateY,
		RotateZ,
		ScaleX,
		ScaleY,
		ScaleZ
	}

	[SerializeField]
	private AnimatedAttribute _attribute;

	protected override float GetValue()
	{
		switch (_attribute)
		{
			case AnimatedAttribute.TranslateX:
					return _animatedNode.transform.localPosition.x;

			case AnimatedAttribute.TranslateY:
					return _animatedNode.transform.localPosition.y;

			case AnimatedAttribute.TranslateZ:
					return _animatedNode.transform.localPosition.z;

			case AnimatedAttribute.RotateX:
					// Euler angles come back in degrees between 0 and 360, so a rotation that
					// crosses zero makes the value jump by 360.
					return _animatedNode.transform.localRotation.eulerAngles.x;

			case AnimatedAttribute.RotateY:
					return _animatedNode.transform.localRotation.eulerAngles.y;

			case AnimatedAttribute.RotateZ:
					return _animatedNode.transform.localRotation.eulerAngles.z;

			case AnimatedAttribute.ScaleX:
					return _animatedNode.transform.localScale.x;

			case AnimatedAttribute.ScaleY:
					return _animatedNode.transform.localScale.y;

			case AnimatedAttribute.ScaleZ:
					return _animatedNode.transform.localScale.z;
		}
		{
			// This is reached only for values outside the enum, which fall back to local X
			// position.
			return _animatedNode.transform.localPosition.x;
		}
	}
}
