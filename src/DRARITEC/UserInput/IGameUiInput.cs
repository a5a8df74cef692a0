/*
 * Pointer events for zoom, drag, press down, press up and single tap, plus a switch to enable or
 * disable input.
 */
using System;
using UnityEngine;

namespace DRARITEC.UserInput
{
	public interface IGameUiInput
	{
		event Action<float> OnZoom;
		event Action<Vector2, Vector2> OnDrag;
		event Action<Vector2> OnPressDown;
		event Action<Vector2> OnPressUp;
		event Action<Vector2> OnSingleTap;

		void SetInputEnabled(bool inputEnabled);
	}
}
