/*
 * Base of the tutorial steps. A step is an observable that completes when the player has done it
 * and emits when the player skips the tutorial. The base shows the skip-button window, the text
 * bubble and the pointing finger, moves the finger to buttons, tools and around the bear's face,
 * and removes them again.
 */
using System;
using System.Linq;
using Config.MyBearConfig.GameTutorial;
using DG.Tweening;
using DRARITEC.Generic.Extensions;
using MyBear.Game;
using MyBear.GameState;
using MyBear.Stat;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UI.View.Bathroom;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;
using Object = UnityEngine.Object;

namespace Tutorial
{
    public abstract class TutorialStep : DependencyObject
    {
        private const float FingerMoveTime = 1.5f;
        private const float FingerPressScale = 0.8f;
        private const float FingerCircleSpeed = 180f;

        // The happiness slider is full.
        protected const float StepCompleteSliderValue = 100f;

        protected readonly SubstateButton _source = new SubstateButton();

        private readonly GameObject _skipButton;
        private readonly GameObject _buble;
        private readonly GameObject _tutorObject;
        private GameObject _tutorObjectGo;
        private Vector3 _tutorObjPos;
        private Tweener _tutorObjTween;
        private CharacterTutorial _character;

        protected TutorialStep()
        {
        }

        protected TutorialStep(GameObject skipButton, GameObject buble, GameObject tutorObject, int id)
        {
            _skipButton = skipButton;
            _buble = buble;
            _tutorObject = tutorObject;
            Id = id;
        }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        protected int Id { get; private set; }

        // Text for the skip-button window, when the step has one.
        protected string LocKey { get; set; }

        protected TutorialStepConfig Config
        {
            get { return ConfigProviderProxy.ConfigProvider.GameTutorialConfig.Steps.FirstOrDefault(s => s.Id == Id); }
        }

        protected CharacterTutorial Character
        {
            get { return _character ? _character : (_character = Object.FindObjectOfType<CharacterTutorial>()); }
        }

        protected MainInterfaceTutorialView TutorView
        {
            get { return UiController.MainInterfaceGo.GetComponent<MainInterfaceTutorialView>(); }
        }

        public abstract IObservable<Unit> PlayTutorialStep();

        protected Tuple<GameTutorialView, StandartWindow> ShowSkipButton()
        {
            var window = UiController.ShowWindow(_skipButton, new ShowParams
            {
                PutInStack = false,
                BlockAnimationSounds = false,
                BlockVoiceListener = false,
                ChangeStateToEmpty = false,
                HidePreviousWindows = false
            });
            var view = window.GetComponent<GameTutorialView>();
            if (LocKey.IsNotEmpty())
                view.Text.text = Localization.Get(LocKey);
            return Tuple.Create(view, window.GetComponent<StandartWindow>());
        }

        protected GameObject ShowTutorBuble()
        {
            var buble = Object.Instantiate(_buble, UiController.transform);
            buble.GetComponent<TutorBubleView>().Init(Config);
            return buble;
        }

        protected GameObject ShowTutorObject()
        {
            _tutorObjectGo = Object.Instantiate(_tutorObject, UiController.transform);
            _tutorObjectGo.transform.SetAsLastSibling();
            return _tutorObjectGo;
        }

        protected void HideTutorObject(GameObject tutorObject)
        {
            tutorObject.SetActive(false);
        }

        protected Vector3 GetTutorObjPos(Vector3 worldPos)
        {
            return Camera.main.WorldToScreenPoint(worldPos);
        }

        // The finger travels from where it is to pos and presses there, over and over; worldPos says
        // pos is a scene position rather than a screen one.
        protected Tweener ShowObjectOnButton(GameObject tutorObject, Vector3 pos, bool worldPos = false)
        {
            var t = tutorObject.transform;
            var target = _tutorObjPos = worldPos ? GetTutorObjPos(pos) : pos;
            Vector3? from = null;
            _tutorObjTween.Kill();
            return _tutorObjTween = DOTween.To(p =>
            {
                if (!t)
                    return;
                from = from ?? t.position;
                t.position = Vector3.Lerp(from.Value, target, p * 2);
                t.localScale = Vector3.one * Mathf.Lerp(1, FingerPressScale, p < 0.5f ? 0 : 1 - Mathf.Abs(p * 4 - 3));
            }, 0, 1, FingerMoveTime).SetEase(Ease.Linear).SetLoops(-1);
        }

        // Puts the finger straight on the target of ShowObjectOnButton, so it only presses there.
        protected void ApplyTutorObjectPos()
        {
            _tutorObjectGo.transform.position = _tutorObjPos;
        }

        // The finger circles round the middle of the bear's face, starting where it is.
        protected IDisposable RotateTutorObject()
        {
            var t = _tutorObjectGo.transform;
            var center = GetTutorObjPos(Character.FaceCenterPos);
            var radius = t.position - center;
            var angle = 0f;
            return Observable.EveryUpdate().Subscribe(_ =>
            {
                angle += FingerCircleSpeed * Time.deltaTime;
                t.position = center + Quaternion.Euler(0, 0, angle) * radius;
            }).AddTo(_tutorObjectGo);
        }

        // Shows the finger the way to a bathroom tool, then circles it on the bear's face while the
        // tool is in use.
        protected IDisposable ShowToolUse(GameObject tutorObject, ITutorialObject tool)
        {
            IDisposable rotate = null;
            tutorObject.transform.position = Camera.main.ViewportToScreenPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
            ShowObjectOnButton(tutorObject, tool.StartTutorPos, true);
            Action<bool> onUse = used =>
            {
                _tutorObjTween.Kill();
                if (rotate != null)
                    rotate.Dispose();
                tutorObject.transform.localScale = Vector3.one;
                if (used)
                {
                    tutorObject.transform.position = GetTutorObjPos(Character.LeftPos);
                    rotate = RotateTutorObject();
                }
                else
                    ShowObjectOnButton(tutorObject, tool.StartTutorPos, true);
            };
            tool.Use += onUse;
            return Disposable.Create(() =>
            {
                tool.Use -= onUse;
                if (rotate != null)
                    rotate.Dispose();
            });
        }

        protected void SetSubstateButton(bool active)
        {
            _source.Subscriber.interactable = active;
        }

        protected void SendEvent()
        {
            StatSender.SendSimpleEvent(GameEvents.Tutorial_Skip);
        }

        // Hides the windows and destroys the other objects of a step.
        protected void Dispose(params Object[] objs)
        {
            _tutorObjTween.Kill();
            foreach (var obj in objs)
            {
                var window = obj as Window;
                if (window)
                    window.Hide();
                else if (obj)
                    Object.Destroy(obj);
            }
        }

        // The back button of the wash-basin and bath rooms (on the window BathroomController shows there).
        protected class SubstateButton
        {
            public Button Subscriber
            {
                get { return Object.FindObjectOfType<SubstateExitWindow>().GetComponentInChildren<Button>(true); }
            }

            // The object goes with the button: it is drawn over it and removed with it.
            public void SetObjSubscriber(GameObject obj)
            {
                obj.transform.SetParent(Subscriber.transform, true);
            }
        }
    }
}
