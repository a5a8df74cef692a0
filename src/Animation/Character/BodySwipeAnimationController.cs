/*
 * Handles stroking the character. Dragging over the collider sets the Loving parameter each time
 * the pointer has moved at least SwipeDelta. While an animator state tagged Loving is active, a
 * repeating job reports a swipe action as long as happiness is below 100. During the tutorial,
 * once a report leaves happiness at 100, further drags are refused. A drag ends on pointer
 * release, on disable, or when no drag event arrives for SwipeInterval seconds. Clicks are passed
 * through to whatever lies beneath this collider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear;
using MyBear.Character;
using MyBear.Character.Actions;
using MyBear.Enums;
using MyBear.Environment;
using MyBear.UI;
using MyBear.Ui;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using MyBear.Animation.Character;
using MyBear.GameState;
using UnityEngine.Experimental.PlayerLoop;
using PointerEventData = UnityEngine.EventSystems.PointerEventData;

namespace Animation.Character
{
    public class BodySwipeAnimationController : BodyAnimationController, IBeginDragHandler, IDragHandler, IEndDragHandler,
        IPointerClickHandler

    {
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public ActionsHandler ActionsHandler { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public FingerFollowController FingerFollowController { get; set; }

        private Config.MyBearConfig.Animation.AnimationConfig AnimationConfig
        {
            get { return ConfigProviderProxy.ConfigProvider.AnimationConfig; }
        }

        private Vector2 _startPosition;

        private float _deltaSwipe;

        /// <summary>
        /// Set only in the tutorial branch of OnLovingStart; it locks out drags until
        /// TuttorialComplete becomes true.
        /// </summary>
        private bool _tutorSwipeDone;

        private const string LovingTag = "Loving";

        private bool _inDrag;

        private const string LovingParam = "Loving";

        private IDisposable _loving;
        private IDisposable _stopDragTimer;
        private Happiness Happiness
        {
            get { return GameStateProvider.Happiness; }
        }
        protected override void Start()
        {
            base.Start();
            BaseController.Handler.AddTaggedEnterHandler(LovingTag, OnLovingStart);
            BaseController.Handler.AddTaggedLeaveHandler(LovingTag, OnLovingEnd);
        }

        private void OnDisable()
        {
            // Disposing the loop and ending the drag here stops reporting and releases finger
            // following when the object is disabled.
            OnLovingEnd();
            OnEndDrag();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!GameStateProvider.GameState.TuttorialComplete && _tutorSwipeDone)
            {
                return;
            }
            _inDrag = true;
            // Finger following stays blocked for the length of the drag; OnEndDrag releases it.
            FingerFollowController.BlockDrag(true);
            _startPosition = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_inDrag)
            {
                return;
            }
            
            if (!GameStateProvider.GameState.TuttorialComplete && _tutorSwipeDone)
            {
                return;
            }
        
            // Distance from the last trigger point in screen pixels; for example, with SwipeDelta
            // 50 a move of 60 sets Loving and makes the current point the new reference.
            float delta = (_startPosition - eventData.position).magnitude;
            if (delta >= AnimationConfig.SwipeDelta)
            {
                BaseController.Handler[LovingTag] = true;
                _startPosition = eventData.position;
            }
            // Each drag event restarts the idle timer, so a pointer held still for SwipeInterval
            // seconds ends the drag.
            StopDragTimer();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnEndDrag();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var box = GetComponent<BoxCollider>();
            //Нужно для того чтобы EventSystem подхватил gameObject уровнем ниже
            box.enabled = false;
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, raycastResults);
            
            if (!raycastResults.Any())
            {
                box.enabled = true;
                return;
            }
            var hitObject = raycastResults.FirstOrDefault().gameObject;

            var baseCtrl = hitObject.GetComponent<BodyAnimationController>();
            NavigationObject navigationObject = null;
            // RaycastResult is a struct, so when nothing matches, FirstOrDefault returns a default
            // value whose isValid is false.
            var navigationResult = raycastResults.FirstOrDefault(x => x.gameObject.GetComponent<NavigationObject>() != null);
            if (navigationResult.isValid)
            {
                navigationObject = navigationResult.gameObject.GetComponent<NavigationObject>();
            }
            IPointerClickHandler clickHandler = null;
            // A body-part controller on the frontmost hit takes precedence over a navigation
            // object found anywhere in the hit list.
            if (baseCtrl != null)
            {
                clickHandler = (IPointerClickHandler) baseCtrl;
            }
            else if (navigationObject != null)
            {
                clickHandler = navigationObject;
            }
            if (clickHandler != null)
            {
                clickHandler.OnPointerClick(eventData);
            }
            // The collider is re-enabled on both the hit and the no-hit path.
            box.enabled = true;
        }

        private void OnLovingStart()
        {
            // Any earlier loop is disposed first, so only one reporting loop exists at a time.
            OnLovingEnd();
            // Create runs its body on every subscription and completes without emitting; Delay and
            // Repeat resubscribe after the interval, so the body keeps running until _loving is
            // disposed.
            _loving =Observable.Create<Unit>(obs =>
            {
                if (Happiness.Value < 100)
                {
                    ActionEnum action = GameStateProvider.GameState.TuttorialComplete
                        ? ActionEnum.BearSwipe
                        : ActionEnum.BearSwipeTutor;
                    ActionsHandler.Subject.OnNext(action);
                    // Happiness is read again after the action is raised; if it is now 100 during
                    // the tutorial, the tutorial swipe ends here.
                    if (!GameStateProvider.GameState.TuttorialComplete && Happiness.Value == 100)
                    {
                        _tutorSwipeDone = true;
                        OnLovingEnd();
                        OnEndDrag();
                    }
                }
                obs.OnCompleted();
                return Disposable.Empty;
            }).Delay(TimeSpan.FromSeconds(AnimationConfig.SwipeInterval))
                .Repeat().Subscribe();
        }

        private void OnLovingEnd()
        {
            if (_loving != null)
            {
                _loving.Dispose();
                _loving = null;
            }
        }

        private void StopDragTimer()
        {
            if (_stopDragTimer != null)
            {
                _stopDragTimer.Dispose();
                _stopDragTimer = null;
            }
            // The timer restarts on every drag event; when it fires, OnEndDrag resets the drag.
            _stopDragTimer = Observable
                .Timer(TimeSpan.FromSeconds(AnimationConfig.SwipeInterval))
                .DoOnCompleted(OnEndDrag).Subscribe();
        }

        /// <summary>
        /// Can run any number of times; the BaseController check covers OnDisable running before
        /// Start has assigned it.
        /// </summary>
        private void OnEndDrag()
        {
            _inDrag = false;
            FingerFollowController.BlockDrag(false);
            if (BaseController != null)
            {
                BaseController.Handler[LovingTag] = false;
            }

            if (_stopDragTimer != null)
            {
                _stopDragTimer.Dispose();
                _stopDragTimer = null;
            }
        }
    }
}
