/*
 * A navigation object that acts only when the bear's in-bed state equals _worksWhileSleeping. When
 * enabled after the tutorial is complete, it lifts BlockClick.
 */
using UnityEngine;

namespace MyBear.Environment
{
	public class SleepNavigationObject : NavigationObject
	{
		[SerializeField]
		private bool _worksWhileSleeping = false;

	    private void OnEnable()
	    {
	        if (GameStateProvider.GameState.TuttorialComplete)
	            BlockClick = false;
	    }

	    protected override void OnClick()
	    {
	        // For example, with the flag false, taps are ignored while InBed is true.
	        if (GameStateProvider.InBed != _worksWhileSleeping)
	            return;

	        base.OnClick();
	    }
	}
}
