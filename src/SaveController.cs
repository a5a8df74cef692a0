/*
 * Saves the game state to PlayerPrefs on pause or quit once the tutorial is complete; Start copies
 * the state into a static field so the static SaveState works from anywhere, but only after Start
 * runs.
 */
using MyBear.GameState;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

public class SaveController : SceneObject
{
	[Dependency]
	public GameStateProvider GameStateProvider { get; set; }

	private static GameState _gameState;
	
	private void Start()
	{
		_gameState = GameStateProvider.GameState;
	}	

	public static void SaveState()
	{
		PlayerPrefsSerializer.Save(_gameState);
	}
	
    void OnApplicationPause( bool pauseStatus )
	{
		if (pauseStatus && TutorComplete)
			PlayerPrefsSerializer.Save(GameStateProvider.GameState);
    }

	private bool TutorComplete => GameStateProvider.GameState.TuttorialComplete;

	private void OnApplicationQuit()
	{
		if (GameStateProvider.GameState.TuttorialComplete)
		{
			PlayerPrefsSerializer.Save(GameStateProvider.GameState);
		}
	}
}
