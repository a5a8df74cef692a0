/*
 * Runs a wrap-around row of plates. Init builds the given number of plates from a template under
 * _content. Each next or previous click slides every plate by its own width with DOTween, clones
 * the plate leaving one edge, brings the clone in from the other edge and destroys the original
 * once the clone lands, so the count stays the same. RemoveEmptyFood takes out one plate, slides
 * the plates after it left and appends a clone at the end. The horizontal layout is switched off
 * while plates move, so it cannot override their positions, and _itemsLinkedList mirrors the
 * on-screen order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.KitchenTable
{
    public class KitchenPlateScroll : MonoBehaviour, ISoundPlayer
    {
        /// <summary>
        /// Each event starts with an empty handler so raising it needs no null check; the move
        /// events pass the new clone first and the replaced plate second.
        /// </summary>
        public event Action<TableItem, TableItem> OnNext = (newItem, destroyItem) => { };
        public event Action<TableItem, TableItem> OnPrev = (newItem, desttoyItem) => { };
        public event Action<TableItem, TableItem> OnGroupRemove = (newItem, desttoyItem) => { };
        public event Action<List<TableItem>> OnInit = t => { };

        [SerializeField] private RectTransform _content;
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _previousButton;
        [SerializeField] private HorizontalLayoutGroup _horizontalLayoutGroup;
        [SerializeField] private GameObject _templateItem;
        [SerializeField] private float _currentSpeed;
      
        /// <summary>
        /// Tweens of the current move; they are completed before the next move starts.
        /// </summary>
        private List<Tween> _twenList;
   
        /// <summary>
        /// Plate objects in the same order as their siblings under _content.
        /// </summary>
        private LinkedList<GameObject> _itemsLinkedList;

        private int _debugCount;

        /// <summary>
        /// Показывает количество тарелочек
        /// </summary>
        public void Init(int plateCount, bool showButons)
        {
            // Clearing the listeners first stops repeated Init calls from stacking click handlers.
            _nextButton.onClick.RemoveAllListeners();
            _previousButton.onClick.RemoveAllListeners();

            // A repeat Init destroys the plates of the previous call before building new ones.
            if (_itemsLinkedList != null)
            {
                foreach (var plate in _itemsLinkedList)
                {
                    Destroy(plate.gameObject);
                }
            }

            _twenList = new List<Tween>();
            _itemsLinkedList = new LinkedList<GameObject>();

            var tableItems = new List<TableItem>();

            _nextButton.onClick.AddListener(OnNextClick);

            _previousButton.onClick.AddListener(OnPreviousClick);

            // Replaces the inspector reference with the layout group on _content, which the move
            // and remove code turn off and on.
            _horizontalLayoutGroup = _content.GetComponent<HorizontalLayoutGroup>();

            SetButtons(showButons);

            for (var i = 0; i < plateCount; i++)
            {
                _debugCount++;
                var templateInst = Instantiate(_templateItem);
                tableItems.Add( templateInst.GetComponent<TableItem>());
                // worldPositionStays false keeps the template's local layout under the content.
                templateInst.transform.SetParent(_content.transform, false);
                _itemsLinkedList.AddLast(new LinkedListNode<GameObject>(templateInst));
            }

            OnInit(tableItems);
        }

        public void SetButtons(bool enable)
        {
            _nextButton.gameObject.SetActive(enable);
            _previousButton.gameObject.SetActive(enable);
        }
    
        private void OnPreviousClick()
        {
            // Stops any plate sound that is still playing before playing it again.
            Sound.SFX0027_Plate.Stop();
            PlaySound(Sound.SFX0027_Plate);
            MoveToDirection(-1);
        }

        private void OnNextClick()
        {
            Sound.SFX0027_Plate.Stop();
            PlaySound(Sound.SFX0027_Plate);
            MoveToDirection(1);
        }

        /// <summary>
        /// plateObject must be one of the current plates; otherwise Find returns null and the loop
        /// below throws.
        /// </summary>
        public void RemoveEmptyFood(GameObject plateObject)
        {
            _horizontalLayoutGroup.enabled = false;

            // The removed plate is cloned first so the row keeps its count. Example: with plates A
            // B C and B removed, C slides left one width and a clone of B comes in at the end.
            var swapItem = Instantiate(plateObject);

            var nodeToDelete = _itemsLinkedList.Find(plateObject);
            var toMove = new List<GameObject>();

            while ((nodeToDelete.Next) != null)
            {
                toMove.Add(nodeToDelete.Next.Value);
                nodeToDelete = nodeToDelete.Next;
            }
            
            _itemsLinkedList.Remove(plateObject);
            
            Destroy(plateObject);
            
            foreach (var item in toMove)
            {
                var rect = item.GetComponent<RectTransform>();
                var calculatedLocalPositionX = rect.localPosition.x - rect.rect.width;
                rect.DOLocalMoveX(calculatedLocalPositionX, _currentSpeed);
            }

            var vItemToMove = swapItem.GetComponent<RectTransform>();
            // Example: with content 600 wide and a plate 200 wide, the clone starts at x = 700 and
            // then slides to 500.
            var initialLocalX = _content.rect.width + vItemToMove.rect.width/2f ; // устанавливаю за пределы экрана, чтобы не мельтешила тарелка
            vItemToMove.localPosition = new Vector3(initialLocalX, vItemToMove.localPosition.y);

            swapItem.transform.SetParent(_content.transform, false);
            swapItem.transform.SetAsLastSibling();
            _itemsLinkedList.AddLast(swapItem);

            var calculatedLocalPositionXOldItem = vItemToMove.localPosition.x - vItemToMove.rect.width;
            // The layout comes back on only when the clone arrives.
            vItemToMove.DOLocalMoveX(calculatedLocalPositionXOldItem, _currentSpeed).OnComplete(delegate  
            {
                _horizontalLayoutGroup.enabled = true;
                
            });

            // Unity destroys objects at the end of the frame, so the removed plate's TableItem can
            // still be read here.
            OnGroupRemove(swapItem.GetComponent<TableItem>(), plateObject.GetComponent<TableItem>());
        }

        public List<TableItem> GetCurrentPlates()
        {
            var plates = new List<TableItem>();
            // During a move the list can hold both the clone and the plate waiting to be
            // destroyed.
            foreach (var go in _itemsLinkedList)
            {
                plates.Add(go.GetComponent<TableItem>());
            }
            return plates;
        }

        /// <param name="direction">-1 - right, 1 - left</param>
        private void MoveToDirection(int direction)
        {
            _debugCount++;
            // Completing earlier tweens with their callbacks snaps the plates to their end
            // positions and finishes any pending clone removal before new offsets are read. At
            // least one plate is needed, because First and Last throw on an empty list.
            _twenList.ForEach(x => x.Complete(true));
            _twenList = new List<Tween>();

            _horizontalLayoutGroup.enabled = false;

            // Moving forward recycles the first plate to the back; moving back recycles the last
            // plate to the front.
            var itemToDestroy = direction == 1 ? _itemsLinkedList.First() : _itemsLinkedList.Last();

            foreach (var item in _itemsLinkedList)
            {
                var rect = item.GetComponent<RectTransform>();
                // Each plate shifts by its own width, left for 1 and right for -1.
                var calculatedLocalPositionX = rect.localPosition.x - rect.rect.width * direction;
                _twenList.Add(rect.DOLocalMoveX(calculatedLocalPositionX, _currentSpeed));
            }

            var swapItem = Instantiate(itemToDestroy);

            var vItemToMove = swapItem.GetComponent<RectTransform>();
            // Example with content width 600 and plate width 200: direction 1 starts the clone at
            // 700 and ends it at 500; direction -1 starts it at -100 and ends it at 100.
            var initialLocalX = direction == 1 ? _content.rect.width + vItemToMove.rect.width/2f * direction : vItemToMove.rect.width/2f * direction; // устанавливаю за пределы экрана, чтобы не мельтешила тарелка
            vItemToMove.localPosition = new Vector3(initialLocalX, vItemToMove.localPosition.y);
          
            swapItem.transform.SetParent(_content.transform, false);

            if (direction == 1) // next
            {
                swapItem.transform.SetAsLastSibling();
                _itemsLinkedList.AddLast(swapItem);
            }
            else // prev
            {
                swapItem.transform.SetAsFirstSibling();
                _itemsLinkedList.AddFirst(swapItem);
            }

            var calculatedLocalPositionXOldItem = vItemToMove.localPosition.x - vItemToMove.rect.width * direction;
            // The clone waits one duration before sliding, so it enters after the others have
            // moved. When it finishes, the recycled original is removed and destroyed, bringing
            // the list back to its size before the move.
            _twenList.Add(vItemToMove.DOLocalMoveX(calculatedLocalPositionXOldItem, _currentSpeed).SetDelay(_currentSpeed).OnComplete(delegate
            {
                _horizontalLayoutGroup.enabled = true;

                _itemsLinkedList.Remove(itemToDestroy);

                Destroy(itemToDestroy.gameObject);
            }));

            var oldItem = itemToDestroy.GetComponent<TableItem>();
            
            // The next button (direction 1) raises OnPrev and the previous button raises OnNext,
            // each with the clone and the plate it replaces.
            if (direction == 1)
            {
                var newItem = swapItem.GetComponent<TableItem>();
                OnPrev(newItem, oldItem);
            }
            else
            {
                var newItem = swapItem.GetComponent<TableItem>();
                OnNext(newItem, oldItem);
            }
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
    }
}
