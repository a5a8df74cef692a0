/*
 * Lets a plate's food be dragged onto a mouth slot. Starting a drag clones the whole plate object
 * under the nearest parent UiController, and the clone follows the pointer. Ending the drag
 * raycasts from the main camera and offers this plate to the first MouthSlot hit. Accept runs the
 * action given to SetEatAction and clears the drag, while a missed or refused drop tweens the
 * clone back and destroys it. The static AnySelected flag limits dragging to one plate at a time
 * across all instances.
 */
using System;
using DG.Tweening;
using MyBear.Ui;
using MyBear.Ui.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyBear.UI.View.KitchenTable
{
    public class PlateEat : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, InteractiveSlot.IAcceptable
    {
        public Image Image;
        public Text Text;
        private GameObject _eat;
        private Collider _collider;
        private Action _eatAction;
        private ButtonListener _buttonListener;
        public bool HideImage;
        private string _id;

        /// <summary>
        /// Shared by all plates; set when a drag starts and cleared only by Accept or by the end of
        /// the return animation.
        /// </summary>
        public static bool AnySelected;

        public string Id {
            get { return _id; }
        }

        private void Start()
        {
            _collider = GetComponent<Collider>();
        }
        
        private bool _drag;

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_drag)
            {
                return;
            }

            var ray = Camera.main.ScreenPointToRay(eventData.position);
            // RaycastAll hits 3D colliders only, so the mouth slot needs one; its results are not
            // sorted by distance.
            var hits = Physics.RaycastAll(ray, float.PositiveInfinity);
            
            foreach (var hit in hits)
            {
                var mouthSlot = hit.transform.gameObject.GetComponent<InteractiveSlot.MouthSlot>();
                if (mouthSlot != null)
                {
                    var acceptSuccess = mouthSlot.Accept(this);
                    if (!acceptSuccess)
                    {
                        MoveEatBack();
                    }

                    return;
                }
            }
            MoveEatBack();
        }

        private void MoveEatBack()
        {
            // Unity's null test also catches a clone that was already destroyed.
            if (!_eat)
            {
                return;
            }
            // AnySelected is released only after the 0.2 second return finishes, so no new drag
            // can start during the return.
            _eat.transform.DOMove(transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(delegate
            {
                if (HideImage)
                {
                    Image.enabled = true;
                }
                Destroy(_eat);
                Text.gameObject.SetActive(true);
                AnySelected = false;
            });
        }

        public void AddButtonListener()
        {
            // Keeps the component from being added twice on repeated calls.
            if (_buttonListener != null)
            {
                return;
            }

            _buttonListener = gameObject.AddComponent<ButtonListener>();
            _buttonListener.UpdateMaxScale();
        }

        public void SetEatAction(Action eatAction, string id)
        {
            _id = id;
            _eatAction = eatAction;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_drag && _eat)
            {
                // The screen position of the pointer is assigned directly as the clone's world
                // position.
                _eat.transform.position = eventData.position;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Ignores a new drag while any plate is held.
            if (AnySelected)
            {
                return;
            }
            
            AnySelected = true;
            _drag = true;
            var eatContainer = GetComponentInParent<UiController>();
            
            _eat = Instantiate(gameObject, eatContainer.transform);
            Text.gameObject.SetActive(false);
            if (HideImage)
            {
                Image.enabled = false;
            }
        }

        public void Accept()
        {
            // Re-enables the image even when HideImage is false.
            Image.enabled = true;
            _eatAction();
            Destroy(_eat);
            Text.gameObject.SetActive(true);
            AnySelected = false;
            _drag = false;
        }
    }
}
