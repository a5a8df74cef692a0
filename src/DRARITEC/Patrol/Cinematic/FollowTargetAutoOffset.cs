/*
 * Each frame, moves this object toward the character's position plus a fixed offset by spherical
 * interpolation with factor deltaTime times 25. At 60 fps it covers about 0.42 of the remaining
 * gap per frame, so it trails the target smoothly instead of snapping.
 */
using System;
using DRARITEC.Generic;
using UnityEngine;

namespace DRARITEC.Patrol.Cinematic
{
	public class FollowTargetAutoOffset : MonoBehaviour 
	{	
		[SerializeField]
		private Transform _character;

		public bool AgentRegistered;
		[SerializeField]
		private Vector3 offset = new Vector3(0f, 0.5f, 0f);
		[SerializeField][Range(1f, 20f)]
		private float _slowdownFactor = 8f;
		
		// Update is called once per frame
		void Update () 
		{
			var unitTargetPosition = _character.position + offset;

			transform.position = Vector3.Slerp(transform.position, unitTargetPosition, Time.deltaTime * 25f);
		}
	}
}
