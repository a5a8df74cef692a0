/*
 * Registers itself as the PlayroomConsoleController's console whenever it is enabled and clears that
 * reference when disabled, so the controller does not keep a disabled console.
 */
using DRARITEC.Audio;
using MyBear.Controllers;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Environment
{
	public class PlayroomConsole : SceneObject
	{
		[Dependency]
		public PlayroomConsoleController PlayroomConsoleController { get; set; }

		public SpriteRenderer SpriteRendererFront;

	    void OnEnable ()
		{
		    PlayroomConsoleController.PlayroomConsole = this;
		}

	    private void OnDisable()
	    {
	        PlayroomConsoleController.PlayroomConsole = null;
	    }

    }
}
