/*
 * Tutorial step that guides the player through brushing. It shows the tutor view with the next and
 * skip buttons hidden, enables the scene's Brush, and tweens the tutor pointer toward the brush's
 * start position. While the brush is held, the pointer sits beside the character and rotates; on
 * release it tweens again. The brush's Complete event ends the observable, and disposing the
 * subscription cleans up the tutor object and window.
 */
using System;
using DG.Tweening;
using MyBear.Character;
using MyBear.GameState;
using MyBear.TimeUtils;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;
using DG.Tweening.Core;
using UnityEngine.Events;
using System.Resources;
using Config.MyBearConfig;
using UniRx;

namespace Tutorial
{
    public class BrushTutor : TutorialStep
    {

        private Tween _tweenToCleaner;
        private IDisposable _faceRotate;

        public BrushTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton, buble, tutorObject, id)
        {
        }

        public override IObservable<Unit> PlayTutorialStep()
        {

            // Nothing runs until subscription, and the step emits no values, only completion.
            return Observable.Create<Unit>(observer =>
            {
              
                var tutorView = ShowSkipButton();
                var view = tutorView.Item1;
                var sWindow = tutorView.Item2;
                
                var nextButtonImage = view.ButtonNext.GetComponent<Image>();
          
                nextButtonImage.enabled = false;
                view.ButtonSkip.gameObject.SetActive(false);
                
                var tutorObject = ShowTutorObject();
                var tutorImage = tutorObject.GetComponent<Image>();
                
                TutorView.PurityButton.SetActive(true);

                // Setup waits one frame after subscription. If no Brush is found, setting enabled
                // throws.
                Observable.ReturnUnit().DelayFrameSubscription(1).Subscribe(unit =>
                {
                    var brush = UnityEngine.Object.FindObjectOfType<MyBear.UI.View.Bathroom.Brush>();
                    brush.enabled = true;

                    brush.StartSequence();

                    ITutorialObject brushTutor = brush;

                    var startPos = brushTutor.StartTutorPos;
                    // Viewport (1, 1) is the top-right screen corner, so the pointer starts there
                    // and fades in over 2 seconds.
                    var screenPos = Camera.main.ViewportToScreenPoint(new Vector3(1, 1, Camera.main.nearClipPlane));

                    tutorObject.transform.position = screenPos;
                    tutorImage.DOFade(1, 2);
                    
                    _tweenToCleaner = PlayCleanerTween(tutorObject, startPos);

                    brushTutor.Use += (b =>
                    {
                        // True means the brush is in use: the pointer tween stops and the pointer
                        // moves beside the character's left position and starts rotating.
                        if (b)
                        {
                            _tweenToCleaner.Kill();
                            tutorObject.transform.localScale = Vector3.one;
                            tutorObject.transform.position = GetTutorObjPos(Character.LeftPos);
                            _faceRotate = RotateTutorObject();
                        }
                        else
                        {
                            // Null-conditional because a release can arrive before any press has
                            // started a rotation.
                            _faceRotate?.Dispose();
                            tutorObject.transform.localScale = Vector3.one;
                            _tweenToCleaner = PlayCleanerTween(tutorObject, startPos);
                        }
                    });
                    
                    // The only path that completes the observable; it also turns the brush off and
                    // ends any drag.
                    brushTutor.Complete += (() =>
                    {
                        brush.KillInitSequenceTutor();
                        brush.enabled = false;
                        brush.OnEndDrag(null);
                        observer.OnCompleted();
                    });
                });


                // Cleanup runs on disposal, not on completion, so the subscriber must dispose to
                // remove the tutor object and window.
                return Disposable.Create(() => { Dispose(tutorObject, sWindow);});
            });
        }

        Tweener PlayCleanerTween(GameObject tutorObject, Vector3 startpos)
        {
            return ShowObjectOnButton(tutorObject, startpos, true);

        }

    }
}
