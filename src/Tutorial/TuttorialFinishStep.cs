/*
 * Last step of the tutorial, also played when the player skips it: marks the tutorial complete,
 * starts what waits for it, brings the HUD buttons back and reports the end.
 */
using System;
using MyBear;
using MyBear.Stat;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityDI;
using UnityEngine.UI;

namespace Tutorial
{
    public class TuttorialFinishStep : TutorialStep
    {
        [Dependency]
        public GameController GameController { get; set; }

        public override IObservable<Unit> PlayTutorialStep()
        {
            return Observable.Create<Unit>(observer =>
            {
                MainInterfaceTutorialView view = TutorView;
                view.OtherButtons.ForEach(b => b.SetActive(true));
                view.HungerButton.SetActive(true);
                view.HungerButton.GetComponent<Button>().interactable = true;
                view.FatigueButton.SetActive(true);
                view.PurityButton.SetActive(true);
                view.BonusButton.SetActive(true);

                if (!GameStateProvider.GameState.TuttorialComplete)
                {
                    GameStateProvider.GameState.TuttorialComplete = true;
                    GameController.InitAfterTutorComplete();
                    StatSender.SendSimpleEvent(GameEvents.Tutorial_End);
                }

                observer.OnCompleted();
                return Disposable.Empty;
            });
        }
    }
}
