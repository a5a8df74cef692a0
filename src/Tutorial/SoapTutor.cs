/*
 * Tutorial step: the finger shows the soap and, while it is used, where to rub; done when the
 * lather is full (Soap.Complete).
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
    /// <summary>
    /// Soap step: the finger leads to the soap and circles on the bear while it is used. It
    /// finishes when the soap reports Complete, with skip and next hidden.
    /// </summary>
    public class SoapTutor : TutorialStep
    {
        public SoapTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton, buble,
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
                IDisposable toolUse = Disposable.Empty;
                ITutorialObject soapTutor = null;
                // Assigned inside the delayed callback, because the handler has to capture the
                // soap found there.
                Action onComplete = null;

                Observable.ReturnUnit()
                    .DelayFrameSubscription(1)
                    .Subscribe(unit =>
                    {
                        Soap soap = UnityEngine.Object.FindObjectOfType<Soap>();
                        soapTutor = soap;
                        toolUse = ShowToolUse(tutorObject, soapTutor);
                        onComplete = () =>
                        {
                            // The Soap component is disabled and its drag is ended with no event
                            // data. This stops the soap being handled before the step completes.
                            soap.enabled = false;
                            soap.OnEndDrag(null);
                            observer.OnCompleted();
                        };
                        soapTutor.Complete += onComplete;
                    });
                return Disposable.Create(() =>
                {
                    // If disposal comes before the delayed frame, both the soap and the handler
                    // are still null, and the handler removal is skipped.
                    if (soapTutor != null)
                        soapTutor.Complete -= onComplete;
                    toolUse.Dispose();
                    Dispose(tutorObject, sWindow);
                });
            });
        }
    }
}
