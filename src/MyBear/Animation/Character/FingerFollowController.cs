/*
 * Makes the character look at the finger through the Follow, x_finger and y_finger animator
 * parameters. Drag and click starts set Follow, and their ends clear it. BlockDrag, which
 * BodySwipeAnimationController calls around a stroke, clears Follow and stops drags and clicks
 * from setting it again until the block is lifted.
 */
using Animation.Character;
using MyBear.Enums;
using UnityEngine;

namespace MyBear.Animation.Character
{
	public class FingerFollowController : AnimationStateChange
	{
		private bool _isDragBlocked;
		
		private const string Follow = "Follow";

		public bool IsDragBlocked {
			get
			{
				return _isDragBlocked;
			}
			set
			{
				_isDragBlocked = value;
			}
		}
		
		public void OnDrag(Vector3 position)
		{
			LookPosition(position);
		}

		private void LookPosition( Vector3 position )
		{
			var rawPos = Camera.main.ScreenToViewportPoint(position);
			// Maps viewport 0..1 to -1..1 around the screen centre; for example, a touch at three
			// quarters of the width gives x = 0.5.
			float x = (rawPos.x - 0.5f) * 2;
			float y = (rawPos.y - 0.5f) * 2;
			SetHandlerSafe("x_finger", x);
			SetHandlerSafe("y_finger", y);
		}

		public void OnClickStart(Vector3 position)
		{
			if (_isDragBlocked)
			{
				return;
			}
			SetHandlerSafe(Follow, true);
			LookPosition(position);
		}
		
		public void OnClickEnd()
		{
			SetHandlerSafe(Follow, false);
		}

		public void OnEndDrag(Vector3 position )
		{
			// While sleeping, or in bed outside the bedroom, Follow is left as it is.
			if (GameStateProvider.Sleeping || (EnvironmentStateController.CurrentState != EnviromentEnum.Bedroom && GameStateProvider.InBed))
			{
				return;
			}
			SetHandlerSafe(Follow, false);
		}

		public void OnBeginDrag ( Vector3 position )
		{
			if (GameStateProvider.Sleeping || (EnvironmentStateController.CurrentState != EnviromentEnum.Bedroom && GameStateProvider.InBed))
			{
				return;
			}
			if (_isDragBlocked)
			{
				return;
			}
			SetHandlerSafe(Follow, true);
		}


		public void BlockDrag(bool block)
		{
			_isDragBlocked = block;
			// Follow is cleared both when blocking and when unblocking.
			SetHandlerSafe(Follow, false);
		}

	}
}
