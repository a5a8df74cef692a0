/*
 * First tutorial step: hides the HUD buttons the tutorial brings in one by one, then waits until
 * the start fader has uncovered the game.
 */
using System;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityEngine;

namespace Tutorial
{
    public class StartWaitTutor : TutorialStep
    {
        public override IObservable<Unit> PlayTutorialStep()
        {
            return Observable.Create<Unit>(observer =>
            {
                MainInterfaceTutorialView view = TutorView;
                view.OtherButtons.ForEach(b => b.SetActive(false));
                view.HungerButton.SetActive(false);
                view.FatigueButton.SetActive(false);
                view.PurityButton.SetActive(false);
                view.BonusButton.SetActive(false);

                var fader = UiController.Fader;
                var faderObject = fader as Component;
                if (faderObject == null || !faderObject.gameObject.activeSelf)
                {
                    observer.OnCompleted();
                    return Disposable.Empty;
                }

                Action onFadeOut = observer.OnCompleted;
                fader.FadeOutComplete += onFadeOut;
                return Disposable.Create(() => fader.FadeOutComplete -= onFadeOut);
            });
        }
    }
}
