/*
 * Init animates a reward coin from its config: starting transparent, it spins endlessly while a
 * sequence lifts it by FlightDistance, fades it in and out, then stops the spin and destroys it.
 */
using Config.MyBearConfig.Coins;
using DG.Tweening;
using UnityEngine;

namespace Rewards
{
	public class Coin : MonoBehaviour
	{
		private const string ColorKey = "_Color";

		public void Init( CoinsConfig config )
		{
			var meshRenderer = GetComponentInChildren<MeshRenderer>();
			var material = meshRenderer.material;
			if( material.HasProperty( ColorKey ) )
			{
				var color = material.color;
				color.a = 0;
				material.SetColor( ColorKey, color );
			}

			var endRotation = new Vector3( 0, 360 );
			var targetPos = transform.position;
			targetPos.y += config.FlightDistance;
			var rotation =
				transform
					.DORotate( endRotation, config.RotationTime, RotateMode.FastBeyond360 )
					.SetLoops( -1 );
			
			DOTween.Sequence()
				   .Insert( 0, transform.DOMove( targetPos, config.FlightTime ) )
				   .Insert( 0, material.DOFade( 1, ColorKey, config.FadeTime ) )
				   .Insert( config.FlightTime - config.FadeTime,
					   material.DOFade( 0, ColorKey, config.FadeTime ) )
				   .OnComplete( () => OnFlightCompleted( rotation ) );
		}

		private void OnFlightCompleted( Tweener rotation )
		{
			rotation.Kill();
			Destroy( gameObject );
		}
	}
}
