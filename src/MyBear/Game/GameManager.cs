/*
 * Starts the game. Start adds two stat senders to the shared StatSender, initialises UiController,
 * and only then loads the game scene, so the UI is ready before the scene switch begins.
 */
using MyBear.GameState;
using MyBear.Stat;
using MyBear.UI;
using MyBear.UI.Enums;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace MyBear.Game
{
	public class GameManager : SceneObject
	{
	    [Dependency]
	    public UiController UiController { get; set; }

	    [Dependency]
	    public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

	    void Start ()
	    {
            StatSender.Instance.Add(new AppMetricaSender());
            StatSender.Instance.Add(new FlyrySender());

            UiController.Init();
	        UiController.LoadScene(GameScenes.GameScene);
	    }
	}
}
