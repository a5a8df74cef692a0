/*
 * Tutorial step: the finger shows the shower and, while it is used, where to wash; done when the
 * shower is put down with no lather left on the bear.
 */
using System;
using MyBear.UI.View;
using MyBear.UI.View.Bathroom;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    public class ShowerTutor : TutorialStep
    {
        public ShowerTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton, buble,
            tutorObject, id)
        {
        }

        public override IObservable<Unit> PlayTutorialStep()
        {
            return Observable.Create<Unit>(observer =>
            {
                var sWindows = ShowSkipButton();
                GameTutorialView tWindow = sWindows.Item1;
                StandartWindow sWindow = sWindows.Item2;
                tWindow.ButtonNext.GetComponent<Image>().enabled = false;
                tWindow.ButtonSkip.gameObject.SetActive(false);
                TutorView.PurityButton.SetActive(true);
                GameObject tutorObject = ShowTutorObject();
                // Starting as Disposable.Empty lets teardown call Dispose even if the subscription
                // ends before the delayed frame has run.
                IDisposable toolUse = Disposable.Empty;
                ITutorialObject showerTutor = null;
                Action<bool> onUse = used =>
                {
                    // Both conditions must hold: the shower is put down and no lather place
                    // remains. Putting it down with lather left keeps waiting, and ShowToolUse
                    // sends the finger back to the shower.
                    if (!used && UnityEngine.Object.FindObjectOfType<SoapsudsPlace>().Count == 0)
                        observer.OnCompleted();
                };

                Observable.ReturnUnit()
                    .DelayFrameSubscription(1)
                    .Subscribe(unit =>
                    {
                        // The shower is found one frame after subscribing, and ShowToolUse starts
                        // pointing at it then.
                        showerTutor = UnityEngine.Object.FindObjectOfType<Shower>();
                        toolUse = ShowToolUse(tutorObject, showerTutor);
                        // onUse is added after ShowToolUse's own handler, so on each Use event the
                        // finger moves first and the completion check runs second.
                        showerTutor.Use += onUse;
                    });
                return Disposable.Create(() =>
                {
                    // The shower is still null if disposal comes before the delayed frame, and
                    // then there is no handler to remove.
                    if (showerTutor != null)
                        showerTutor.Use -= onUse;
                    toolUse.Dispose();
                    Dispose(tutorObject, sWindow);
                });
            });
        }
    }
}
