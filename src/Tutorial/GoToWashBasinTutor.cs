/*
 * Tutorial step: the finger points at the wash basin, the only bathroom slot left open; done on the
 * next room change (to the wash basin).
 */
using System;
using System.Linq;
using Config.MyBearConfig.Items.UpgardableItems;
using MyBear;
using MyBear.Enums;
using MyBear.Environment;
using MyBear.Upgrades;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using UnityObject = UnityEngine.Object;

namespace Tutorial
{
    /// <summary>
    /// Neither next nor skip is shown and there is no bubble, so changing room is the only way this
    /// step ends.
    /// </summary>
    public class GoToWashBasinTutor : TutorialStep
    {
        public GoToWashBasinTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton,
            buble, tutorObject, id)
        {
        }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        public override IObservable<Unit> PlayTutorialStep()
        {
            return Observable.Create<Unit>(observer =>
            {
                var sWindows = ShowSkipButton();
                GameTutorialView tWindow = sWindows.Item1;
                StandartWindow sWindow = sWindows.Item2;
                tWindow.ButtonNext.GetComponent<Image>().enabled = false;
                tWindow.ButtonSkip.gameObject.SetActive(false);
                GameObject tutorObject = ShowTutorObject();
                // Finding the bathroom slots is put off by one frame after subscribing. Until then
                // the finger stays where ShowTutorObject created it.
                Observable.ReturnUnit()
                    .DelayFrameSubscription(1).Subscribe(unit =>
                    {
                        var slots = UnityObject.FindObjectsOfType<UpgradableItemSlot>();
                        // First throws InvalidOperationException when no slot matches, so the
                        // scene needs both a wash basin slot and a bathtub slot.
                        UpgradableItemSlot washBasin = slots.First(x => x.Category == Categories.Washbasin_Bathroom);
                        // The wash basin is made clickable and the bathtub is blocked, which
                        // leaves the basin as the way on.
                        washBasin.GetComponent<SleepNavigationObject>().BlockClick = false;
                        slots.First(x => x.Category == Categories.Bathtub_Bathroom).GetComponent<SleepNavigationObject>().BlockClick = true;
                        // TutorPosFinish is a scene transform, so worldPos is true and the point
                        // goes through Camera.main.
                        ShowObjectOnButton(tutorObject, washBasin.TutorPosFinish.transform.position, true);
                        // The finger jumps straight to the target, so it presses in place instead
                        // of travelling there from its spawn point.
                        ApplyTutorObjectPos();
                    });

                // Any room change completes the step.
                Action<EnviromentEnum> onChange = e => observer.OnCompleted();
                EnvironmentStateController.ChangeEnviroment += onChange;
                return Disposable.Create(() =>
                {
                    EnvironmentStateController.ChangeEnviroment -= onChange;
                    // Only the finger and the skip window are passed, because this step shows no
                    // bubble.
                    Dispose(tutorObject, sWindow);
                });
            });
        }
    }
}
