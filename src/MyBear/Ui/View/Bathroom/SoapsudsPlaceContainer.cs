/*
 * Caches this object's collider at Awake so bubble placement code can hit-test against it.
 */
using UnityEngine;

namespace MyBear.UI.View.Bathroom
{
	/// <summary>
	/// 泡の挿入先であるオブジェクトが持つコンポーネント
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public class SoapsudsPlaceContainer : MonoBehaviour
	{
		/// <summary>
		/// Stays null until Awake runs, so reading Collider any earlier returns null.
		/// </summary>
		private Collider _collider;

		/// <summary>
		/// オブジェクトのコライダー
		/// </summary>
		public Collider Collider { get { return _collider; } }

		private void Awake()
		{
			_collider = GetComponent<Collider>();
		}
	}
}
