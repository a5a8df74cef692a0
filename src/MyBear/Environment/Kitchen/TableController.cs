/*
 * Keeps the kitchen table window's plates in step with the food the player holds. Available food
 * is grouped by id; the first groups fill the visible plates, and the rest wait in a queue that
 * the scroll callbacks rotate through. Entering the kitchen, or calling UpdateTableView while
 * there, rebuilds the window, regroups the food and empties the queue; leaving the kitchen
 * destroys the spawned plate objects. While the window is active, Add and Remove events on the
 * shared Eatable subject update single plates, and eating from a plate applies the reward and
 * publishes a Remove on that same subject.
 */
using System.Collections.Generic;
using System.Linq;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using MyBear.Enums;
using DG.Tweening;
using DRARITEC.Generic.Extensions;
using DRARITEC.Generic.Monads;
using MyBear.UI.View.KitchenTable;
using Rewards;
using UniRx;
using MyBear.Consumable;
using MyBear.GameState;
using MyBear.Ui;
using UnityDI;
using MyBear.UI;
using MyBear.Eat;

/// <summary>
/// Отвечает за тарелочки в Комнате.7
/// </summary>

namespace MyBear.Environment.Kitchen
{
    public class TableController : SceneObject
    {
        /// <summary>
        /// Number of plates shown at once; it is passed to the view's Init and is the threshold for
        /// showing scroll buttons.
        /// </summary>
        private int _defaultPlateCount = 3;

        private KitchenTableView _kitchenTableView;
        /// <summary>
        /// Available food grouped by Id, one group per kind, so Count counts kinds and not items;
        /// it is rebuilt before each change is handled.
        /// </summary>
        private List<IGrouping<string, Eatable>> _eatables;
        private ISubject<IConsumable> _subject;
        /// <summary>
        /// Groups that do not fit on the visible plates, in the order the scroll callbacks hand
        /// them out.
        /// </summary>
        private Queue<IGrouping<string, Eatable>> _queue;
        /// <summary>
        /// True while plate 1 holds the store button, so HideStoreButton acts only after
        /// AddStoreButton has run.
        /// </summary>
        private bool _storeButton;


        [Dependency] public EnvironmentStateController EnvironmentStateController { get; set; }
        [Dependency] public PrefabProviderProxy PrefabProviderProxy { get; set; }
        [Dependency] public UiController UiController { get; set; }
        [Dependency] public GameStateProvider GameStateProvider { get; set; }
        [Dependency] public ConfigProviderProxy ConfigProviderProxy { get; set; }
        [Dependency] public RewardFactory RewaradFactory { get; set; }
        [Dependency] public ConsumableFactory ConsumableFactory { get; set; }


        /// <summary>
        /// Must run before any kitchen change or consumable event is handled, because it wires both
        /// sources; AddTo ends the subscription together with this object.
        /// </summary>
        public void Init()
        {
            _eatables = GroupEat();
            
            EnvironmentStateController.ChangeEnviroment += OnChangeEnviroment;

            _subject = ConsumableFactory.GetSubject(typeof(Eatable));
            _subject.Subscribe(OnNext).AddTo( this );
        }



        private void OnNext(IConsumable consumable)
        {
            // Events are dropped while the window is missing or hidden; InitPlates regroups from
            // game state when the window is next built.
            if (_kitchenTableView == null || _kitchenTableView.gameObject.activeInHierarchy == false)
                return;

            // Regrouped first, so the lookups below see the food list as it stands when the event
            // arrives.
            _eatables = GroupEat();
            var eatable = (Eatable)consumable.Item;
            switch (consumable.ConsumeEnum)
            {
                case ConsumeEnum.Add:
                    AddFood(eatable);
                    break;

                case ConsumeEnum.Remove:
                    RemoveFood(eatable);
                    break;
            }
        }

        private void RemoveFood(Eatable eatable)
        {
            var plateItems = _kitchenTableView.GetTableItems();

            // The kind may or may not sit on a plate, and may or may not still be available; the
            // branches below cover each combination.
            var findPlateItem = plateItems.FirstOrDefault(x => x.GroupId == eatable.Id);
            var findGroup = _eatables.FirstOrDefault(x => x.Key == eatable.Id);

            if (findPlateItem != null)
            {
                // Last item of the kind gone and nothing queued: the plate stays but is blanked.
                if (findGroup == null && !_queue.Any())
                {
                    ClearTableItem(findPlateItem);
                }


                // The group-remove handler dequeues without a check, so a plate is removed here
                // only when the queue has a group to refill it.
                if (findGroup == null && _queue.Any())
                {
                    _kitchenTableView.RemovePlate(findPlateItem.gameObject);
                    SetButtons();
                }

                // Some items remain, so only the count changes: for example, 3 down to 2 shows
                // "2", and down to 1 shows no number.
                if (findGroup != null)
                {
                    SetItem(findPlateItem, findGroup.Key, findGroup.Count());
                }
            }

            // Not on a plate and no longer available means it was waiting in the queue; it is
            // dropped there and the others keep their order.
            if (findPlateItem == null && findGroup == null)
            {
                var newGroup = _queue.ToList();
                newGroup.Remove(_queue.FirstOrDefault(x => x.Key == eatable.Id));
                _queue = new Queue<IGrouping<string, Eatable>>(newGroup);
                SetButtons();
            }

            AddStoreButton(plateItems);
        }

        private void AddStoreButton(List<TableItem> plateItems)
        {
            // Runs only when no food is left and the tutorial is done; adding the store entry to
            // _eatables makes Count non-zero until the next regroup.
            if (_eatables.Count == 0 && GameStateProvider.GameState.TuttorialComplete)
            {
                var storeButtonEat = EatConfig.Where(x => x.IsStoreButton).GroupBy(x => x.Id).FirstOrDefault();
                _eatables.Add(storeButtonEat);

                if (storeButtonEat == null)
                {
                    Debug.LogError("[TableController]: заведите кнопку стора в конфиге еды!");
                    return;
                }
                    
                // Index 1 is the middle of the three default plates, so the list must hold at
                // least two items.
                SetItem(plateItems[1], storeButtonEat.Key, storeButtonEat.Count());

                // Punches the icon's scale by 0.2 over one second, three times.
                plateItems[1].Eat.Image.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 1.0f, 1, 1f / 3)
                    .SetLoops(3);

                _storeButton = true;
            }

        }

        private void HideStoreButton(List<TableItem> plateItems)
        {
            // OnNext has already regrouped _eatables, so the count includes the food that has just
            // arrived.
            if (_storeButton && _eatables.Count > 0)
            {
                plateItems[1].Eat.Image.enabled = false;
                _storeButton = false;
            }
        }

        /// <summary>
        /// An empty GroupId marks the plate as free for AddFood.
        /// </summary>
        private static void ClearTableItem(TableItem plateWithItem)
        {
            plateWithItem.Eat.Image.enabled = false;
            plateWithItem.GroupId = string.Empty;
            plateWithItem.Eat.Text.text = string.Empty;
        }

        private void AddFood(Eatable eatable)
        {
            var plateItems = _kitchenTableView.GetTableItems();

            var emptyItem = plateItems.FirstOrDefault(x => x.GroupId.IsEmpty());
            // First throws when the kind is missing, so the item must already be in the available
            // food when AddFood runs.
            var findGroup = _eatables.First(x => x.Key == eatable.Id);
            var findPlateItem = plateItems.FirstOrDefault(x => x.GroupId == eatable.Id);

            HideStoreButton(plateItems);

            // The kind is already on a plate: only its total changes, and the scroll buttons are
            // left alone.
            if (findPlateItem != null)
            {
                findPlateItem.Eat.Text.text = findGroup.Count().ToString();
                return;
            }

            if (emptyItem != null)
            {
                SetItem(emptyItem, findGroup.Key, findGroup.Count());
            }

            // No free plate: a kind that is already queued is swapped for its fresh grouping,
            // which moves it to the back. It returns before SetButtons.
            if (emptyItem == null)
            {
                var findInQueue = _queue.FirstOrDefault(x => x.Key == eatable.Id);
                if (findInQueue != null)
                {
                    var newGroup = _queue.ToList();
                    newGroup.Remove(findInQueue);
                    newGroup.Add(findGroup);
                    _queue = new Queue<IGrouping<string, Eatable>>(newGroup);
                    return;
                }
                else
                {
                    _queue.Enqueue(findGroup);
                }
            }

            SetButtons();
        }

        private void SetButtons()
        {
            // For example, 4 kinds with 3 plates turns the scroll buttons on; a store entry counts
            // as a kind.
            _kitchenTableView.KitchenPlateScroll.SetButtons(_eatables.Count > _defaultPlateCount);
        }

        /// <summary>
        /// Set when the window is built and cleared by the cleanup on leaving the kitchen, so that
        /// cleanup runs once per visit.
        /// </summary>
        private bool _dirty = false;
        
        private void OnChangeEnviroment(EnviromentEnum enviromentEnum)
        {
            if ( enviromentEnum != EnviromentEnum.Kitchen && _dirty ) {
                // Destroys each active PlateEat under the UI controller and clears the static
                // selection flag, so no selection carries into the next visit.
                var plates = UiController.GetComponentsInChildren<PlateEat>();
                plates.ForEach(x =>
                {
                    Destroy(x.gameObject);
                    PlateEat.AnySelected = false;
                });

                _dirty = false;
            }

            if ( enviromentEnum != EnviromentEnum.Kitchen ) return;

            InitPlates();

        }

        public void UpdateTableView() {
            if ( EnvironmentStateController.CurrentState != EnviromentEnum.Kitchen ) return;

            InitPlates();
        }

        private void InitPlates() {
            _dirty = true;
            
            // All plate handlers work on the view returned here; PutInStack false keeps it out of
            // the window stack.
            _kitchenTableView = UiController.ShowWindow<KitchenTableView>(PrefabProviderProxy.PrefabProvider.KitchenTableWindow, 
                new ShowParams() {
                PutInStack = false,
                PutInHideList = true,
                DownLayer = true,
                BlockNewLevelShow = false,
                ChangeStateToEmpty = false,
                HidePreviousWindows = false,
                BlockVoiceListener = false,
                AllowReplayKit = true,
                BlockAnimationSounds = false
            }, null);
            
            // State is reset and the handlers attached before Init, so any event Init raises finds
            // fresh groups and an empty queue.
            _eatables = GroupEat();
            _queue = new Queue<IGrouping<string, Eatable>>();

            _kitchenTableView.KitchenPlateScroll.OnInit += KitchenPlateScrollOnOnInit;

            _kitchenTableView.KitchenPlateScroll.OnPrev += KitchenPlateScrollOnOnPrev;
            _kitchenTableView.KitchenPlateScroll.OnNext += KitchenPlateScrollOnOnNext;
            _kitchenTableView.KitchenPlateScroll.OnGroupRemove += KitchenPlateScrollOnOnGroupRemove;
            
            _kitchenTableView.Init(_defaultPlateCount, _eatables.Count > _defaultPlateCount);
        }

        private void KitchenPlateScrollOnOnGroupRemove(TableItem newItem, TableItem destroyItem)
        {
            newItem.Eat.Text.gameObject.SetActive(true);
            // Dequeue throws on an empty queue; RemoveFood removes a plate only when the queue
            // holds a group.
            var newGroup = _queue.Dequeue();
            SetItem(newItem, newGroup.Key, newGroup.Count());
        }

        private List<IGrouping<string, Eatable>> GroupEat()
        {
            return FoodParamsAvailableEat.GroupBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Live list from game state with one entry per item, so a kind appears once for each item
        /// held.
        /// </summary>
        private List<Eatable> FoodParamsAvailableEat
        {
            get { return GameStateProvider.GameState.ItemsParams.FoodParams.AvailableEat; }
        }

        private void KitchenPlateScrollOnOnPrev(TableItem tableItem, TableItem destroy)
        {
            FillItem(tableItem, destroy);
        }

        private void KitchenPlateScrollOnOnNext(TableItem tableItem, TableItem destroy)
        {
            FillItem(tableItem, destroy);
        }

        /// <summary>
        /// Заполняем под-тарелочку пиццей
        /// </summary>
        /// <param name="tableItem"></param>
        private void FillItem(TableItem tableItem, TableItem destroyItem)
        {
            // Rotates the queue: the head goes onto the arriving plate and the leaving plate's
            // group joins the tail. Example: with plates A, B, C and queue [D, E], when A's plate
            // leaves, the new plate gets D and the queue becomes [E, A].
            var newGroup = _queue.Dequeue();
            var groupFromDestroyItem = _eatables.FirstOrDefault(x => x.Key == destroyItem.GroupId);
            _queue.Enqueue(groupFromDestroyItem);
            FillItemByGroup(tableItem, newGroup);
        }

        private void FillItemByGroup(TableItem tableItem, IGrouping<string, Eatable> newGroup)
        {
            SetItem(tableItem, newGroup.Key, newGroup.Count());
        }

        private void SetItem(TableItem tableItem, string id, int count)
        {
            // A count of 1 sets HideImage, a count above 1 clears it, and 0 leaves it unchanged;
            // the number is shown only above 1.
            if (count == 1)
            {
                tableItem.Eat.HideImage = true;
            }
            else if (count > 1)
            {
                tableItem.Eat.HideImage = false;
            }

            tableItem.Eat.enabled = true;
            tableItem.Eat.Image.enabled = true;
            tableItem.Button.enabled = false;

            tableItem.Eat.Image.sprite = GetSprite( id );
            tableItem.Eat.Text.text = count > 1 ? count.ToString() : string.Empty;
            tableItem.GroupId = id;
            // The eat action captures this plate, and RefreshPlate reads its GroupId at the moment
            // of eating.
            tableItem.Eat.SetEatAction(()=> RefreshPlate(tableItem), id);

            // IsStoreButton and GetSprite use First, so the id must exist in the eat config.
            if (IsStoreButton(id))
            {
                SetStoreButton(tableItem);
            }
        }

        private void KitchenPlateScrollOnOnInit(List<TableItem> tableItems)
        {
            var plateItems = _kitchenTableView.GetTableItems();
            
            // Placed before any food, and only when nothing is available.
            AddStoreButton(plateItems);

            // Called once per item, not once per kind: the first item takes a plate or a queue
            // slot, and later items rewrite the same total.
            FoodParamsAvailableEat.ForEach(AddFood);


            CheckEmptyPlates(plateItems);
        }

        private void CheckEmptyPlates(List<TableItem> plates)
        {
            var emptyPlate = plates.Where(x => string.IsNullOrEmpty(x.Eat.Id));
        }

        private static void SetStoreButton(TableItem item)
        {
            // Emptying GroupId lets AddFood later treat this plate as free.
            item.Button.enabled = true;
            item.Eat.enabled = false;
            item.Eat.Text.text = string.Empty;
            item.GroupId = string.Empty;
            item.AddStoreButtonListener();
        }

        private bool IsStoreButton(string id)
        {
            return EatConfig.First(x => x.Id == id).IsStoreButton;
        }

        private Sprite GetSprite(string id)
        {
            return EatConfig.First(x => x.Id == id).Sprite;
        }

        private List<Eatable> EatConfig
        {
            get { return ConfigProviderProxy.ConfigProvider.EatablesConfig.Eatables; }
        }

        private void RefreshPlate(TableItem item)
        {
            // Takes an available item of the plate's kind and applies its configured reward. The
            // Remove it then publishes also reaches this controller's OnNext, which updates the
            // plates through RemoveFood.
            var eated = FoodParamsAvailableEat.FirstOrDefault(x => x.Id == item.GroupId);
            var reward = EatConfig.First(x => x.Id == eated.Id).Reward;
            RewaradFactory.ApplyReward(reward);
            _subject.OnNext(new ConsumableItem(eated, ConsumeEnum.Remove));
        }
    }
}
