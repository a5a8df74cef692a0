/*
 * Holds the button and text of the permission request window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
	public class PermissionWindowView :  MonoBehaviour
	{
		public Button Button;
		public Text Text;
	}
}
