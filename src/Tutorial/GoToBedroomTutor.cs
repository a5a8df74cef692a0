/*
 * Tutorial step: the bear gets tired and the finger points at the fatigue button; done when the bear
 * is in the bedroom (the player may first leave the bath through the bathroom).
 */
using System;
using MyBear;
using MyBear.Enums;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    /// <summary>
    /// A step that completes only once the bear reaches the bedroom and emits, without completing,
    /// each time the skip button is pressed. The shared TutorialStep base supplies the window,
    /// bubble and finger helpers.
    /// </summary>
    public class GoToBedroomTutor : TutorialStep
    {
        public GoToBedroomTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton,
            buble, tutorObject, id)
        {
        }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        public override IObservable<Unit> PlayTutorialStep()
        {
            return Observable.Create<Unit>(observer =>
            {
                // An empty AnimKey means the step plays no character animation. Config is looked
                // up again by Id on each access.
                if (Config.AnimKey != string.Empty)
                {
                    Character.GetComponent<Animation.Character.CharacterAnimationController>().Handler[Config.AnimKey] = true;
                }

                var sWindows = ShowSkipButton();
                GameTutorialView tWindow = sWindows.Item1;
                StandartWindow sWindow = sWindows.Item2;
                // Only the next button's image is hidden, so the window offers skip as the visible
                // choice.
                tWindow.ButtonNext.GetComponent<Image>().enabled = false;
                GameObject tutorBuble = ShowTutorBuble();
                tWindow.ButtonSkip.onClick.AddListener(() =>
                {
                    observer.OnNext(Unit.Default);
                    SendEvent();
                });
                GameObject tutorObject = ShowTutorObject();
                GameStateProvider.Fatigue.SetDebugValue(0);
                TutorView.FatigueButton.SetActive(true);
                // The target is already a screen position, so worldPos stays false. The finger
                // keeps looping until Dispose kills its tween.
                ShowObjectOnButton(tutorObject, TutorView.FatigueButton.transform.position);

                // Room changes to anywhere other than the bedroom are ignored, so leaving the bath
                // through the bathroom keeps the step waiting.
                Action<EnviromentEnum> onChange = e => { if (e == EnviromentEnum.Bedroom) observer.OnCompleted(); };
                EnvironmentStateController.ChangeEnviroment += onChange;
                // Runs when the subscription is disposed. It unhooks the room handler, then hides
                // the skip window and destroys the bubble and the finger.
                return Disposable.Create(() =>
                {
                    EnvironmentStateController.ChangeEnviroment -= onChange;
                    Dispose(tutorBuble, tutorObject, sWindow);
                });
            });
        }
    }
}
