/*
 * Holds five anchor objects placed around the bear and exposes each one's world position, read
 * fresh on every access, for placing and tweening the tutorial pointer.
 */
using UnityEngine;
namespace Tutorial
{
	public class CharacterTutorial : MonoBehaviour
	{
		public GameObject Left;
		public GameObject Right;
		public GameObject FaceCenter;
		public GameObject Top;
		public GameObject Bot;

		public Vector3 LeftPos
		{
			get { return Left.transform.position; }
		}

		public Vector3 RightPos
		{
			get { return Right.transform.position; }
		}

		public Vector3 FaceCenterPos
		{
			get { return FaceCenter.transform.position; }
		}
		
		public Vector3 TopPos
		{
			get { return Top.transform.position; }
		}
		public Vector3 BotPos
		{
			get { return Bot.transform.position; }
		}
	}
}
