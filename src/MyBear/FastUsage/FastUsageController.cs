/*
 * Offers a quick-use potion button when the character's fatigue is low. Each room change from
 * EnvironmentStateController hides the current button. In the four listed rooms, the button is
 * shown again with the energy potion if fatigue is at or below the configured threshold.
 * ShowPotion fills the view from the eatables config: if the player owns that potion, the button
 * uses one; otherwise it shows the price and buys through the food store before using. Using a
 * potion publishes a Remove consumable on the Eatable subject and applies the reward. Init must
 * run first, because it assigns _subject.
 */
using MyBear.Character;
using MyBear.Config;
using MyBear.Consumable;
using MyBear.Enums;
using MyBear.Eat;
using MyBear.GameState;
using MyBear.Stat;
using MyBear.Storer;
using MyBear.TimeUtils;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.Ui;
using UniRx;
using UnityEngine.UI;
using Rewards;
using UnityDI;
using UnityDI.SceneObjectBinding;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

namespace MyBear.FastUsage
{
    public class FastUsageController : SceneObject
    {
        [Dependency] public GameStateProvider GameStateProvider { private get; set; }
        [Dependency] public UiController UiController { private get; set; }
        [Dependency] public EnvironmentStateController EnvironmentStateController { private get; set; }
        [Dependency] public PrefabProviderProxy PrefabProvider { private get; set; }
        [Dependency] public ConfigProviderProxy ConfigProvider { private get; set; }
        [Dependency] public BaseStoreController BaseStoreController { get; set; }
        [Dependency] public RewardFactory RewardFactory { get; set; }
        [Dependency] public ConsumableFactory ConsumableFactory { get; set; }

        /// <summary>
        /// Rooms where the button may appear. A switch to any other room only hides it.
        /// </summary>
        private readonly List<EnviromentEnum> _neededScene =
            new List<EnviromentEnum>()
            {
                EnviromentEnum.Playroom, EnviromentEnum.Bathroom, EnviromentEnum.Kitchen, EnviromentEnum.Bedroom
            };

        private List<EnviromentEnum> _alreadyShow;
        /// <summary>
        /// The most recently created button window. It is not cleared when the window is hidden.
        /// </summary>
        private GameObject _fastUsageGo;
        /// <summary>
        /// The potion the button shows now, so OnNext can redraw the same one.
        /// </summary>
        private PotionEnum _currentpotion;
        private ISubject<IConsumable> _subject;

        /// <summary>
        /// Read from game state on each access, so counts reflect the current inventory.
        /// </summary>
        private List<Eatable> Eatables
        {
            get { return GameStateProvider.GameState.ItemsParams.FoodParams.AvailableEat; }
        }

        public void SetFastUsageActive(bool isActive)
        {
            if (_fastUsageGo != null)
            {
                _fastUsageGo.SetActive(isActive);
            }
        }

        public void Init()
        {
            _alreadyShow = new List<EnviromentEnum>();
            EnvironmentStateController.ChangeEnviroment += ChangeEnviroment;

            // UsePotion publishes to this same subject, so OnNext also receives this controller's
            // own removals. AddTo ties the subscription to this component's lifetime.
            _subject = ConsumableFactory.GetSubject(typeof(Eatable));
            _subject.Subscribe(OnNext).AddTo(this);
        }

        /// <summary>
        /// Redraws the button when an energy or mega potion is consumed. It redraws _currentpotion,
        /// not necessarily the kind consumed. The cast assumes Item is an Eatable.
        /// </summary>
        private void OnNext(IConsumable consumable)
        {
            Eatable eatable = (Eatable) consumable.Item;

            if (_fastUsageGo != null)
            {
                if (eatable.Potion == PotionEnum.EnergyPotion || eatable.Potion == PotionEnum.MegaPotion)
                {
                    ShowPotion(_currentpotion, _fastUsageGo.GetComponent<FastUsageView>());
                }
            }
        }

        private void ChangeEnviroment(EnviromentEnum enviroment)
        {
            ShowFastUsageWindow(enviroment);
        }

        private void ShowFastUsageWindow(EnviromentEnum enviroment)
        {
            if (_fastUsageGo != null)
            {
                // Every room change hides the previous button first, including changes to rooms
                // outside _neededScene.
                _fastUsageGo.GetComponent<Window>().Hide();
            }

            if (!_neededScene.Contains(enviroment))
            {
                return;
            }

            var fatigue = GameStateProvider.GameState.CharacterParams.Fatigue.Value;

            // A lower value means more tired. With a threshold of 20, fatigue 15 shows the button
            // and 25 does not.
            bool isFatigue = fatigue <= ConfigProvider.FastUsageConfig.Fatigue;

            if (isFatigue)
            {
                ShowWithEnergyPoition();
            }
        }

        /// <summary>
        /// Creates a new window on each call and replaces _fastUsageGo.
        /// </summary>
        public void ShowWithEnergyPoition()
        {
            // The window stays out of the window stack on the lower layer, hides no other windows
            // and does not switch the room to Empty.
            _fastUsageGo = UiController.ShowWindow(PrefabProvider.PrefabProvider.FastUsageButton, new ShowParams()
            {
                PutInStack = false,
                DownLayer = true,
                BlockNewLevelShow = false,
                BlockVoiceListener = false,
                BlockAnimationSounds = false,
                ChangeStateToEmpty = false,
                HidePreviousWindows = false,
                AllowReplayKit = true,
            });
            FastUsageView view = _fastUsageGo.GetComponent<FastUsageView>();
            ShowPotion(PotionEnum.EnergyPotion, view);
        }

        /// <summary>
        /// Uses the first config eatable whose Potion matches. If none matches, it logs an error
        /// and leaves the view as it was.
        /// </summary>
        public void ShowPotion(PotionEnum potionToShow, FastUsageView view)
        {
            _currentpotion = potionToShow;
            var potion = ConfigProvider.ConfigProvider.EatablesConfig.Eatables.FirstOrDefault(x => x.Potion == potionToShow);

            if (potion == null)
            {
                Debug.LogError("[FastUsageController]: Заведите пожалуйста зелье " + potionToShow);
                return;
            }

            view.ItemImage.sprite = potion.Sprite;
            // Clearing old handlers first keeps repeated ShowPotion calls from stacking clicks on
            // the same button.
            view.Button.onClick.RemoveAllListeners();

            List<Eatable> avalibleFoods = Eatables.Where(x => x.Potion == potionToShow).ToList();

            // None owned: the text shows the price and the click buys the potion.
            if (!avalibleFoods.Any())
            {
                view.CountText.text = potion.Price.ToString();

                ByPotion(view, potion);
            }
            else
            {
                // Groups owned copies by Id, but the count shows only the first group's size.
                // Owned ids A, A, B display 2.
                IEnumerable<IGrouping<string, Eatable>> grouped = avalibleFoods.GroupBy(x => x.Id);

                // Owned potions cost nothing to use, so both currency icons are hidden.
                view.CurrencyHard.gameObject.SetActive(false);
                view.CurrencySoft.gameObject.SetActive(false);

                view.CountText.text = grouped.First().Count().ToString();

                view.Button.onClick.AddListener(() =>
                {
                    // Uses the config entry, not an owned instance.
                    UsePotion(potion, view);
                });
            }
        }

        /// <summary>
        /// Shows the icon for Hard or Soft currency. Video leaves both icons as they were.
        /// </summary>
        private void ByPotion(FastUsageView view, Eatable potion)
        {
            switch (potion.Currency)
            {
                case Store.Currencies.Hard:
                    view.CurrencyHard.gameObject.SetActive(true);
                    view.CurrencySoft.gameObject.SetActive(false);
                    break;
                case Store.Currencies.Soft:
                    view.CurrencyHard.gameObject.SetActive(false);
                    view.CurrencySoft.gameObject.SetActive(true);
                    break;
                case Store.Currencies.Video:
                    break;
            }

            view.Button.onClick.AddListener(() =>
            {
                // Buy takes a completion callback and also returns a result. Both the callback and
                // an immediate Succed send the stat event and use the potion.
                var isBuyed = BaseStoreController.FoodStore.Buy(
                    potion,
                    () =>
                    {
                        UsePotion(potion, view);
                        StatSender.SendEvent(GameEvents.Hard_to_Soft, potion.StatEvent, "FastUsage");
                    });

                if (isBuyed.Succed)
                {
                    StatSender.SendEvent(GameEvents.Hard_to_Soft, potion.StatEvent, "FastUsage");
                    UsePotion(potion, view);
                }
            });
        }

        /// <summary>
        /// Publishes the removal before applying the reward. The removal reaches OnNext, which
        /// redraws the button before it is hidden here.
        /// </summary>
        private void UsePotion(Eatable potion, FastUsageView view)
        {
            _subject.OnNext(new ConsumableItem(potion, ConsumeEnum.Remove));
            RewardFactory.ApplyReward(potion.Reward);

            if (_fastUsageGo != null)
            {
                _fastUsageGo.GetComponent<Window>().Hide();
            }
        }

        /// <summary>
        /// Same as the energy variant but shows the mega potion. PutInStack and the Block flags
        /// keep ShowParams defaults here.
        /// </summary>
        public void ShowWithMegaPotion()
        {
            _fastUsageGo = UiController.ShowWindow(PrefabProvider.PrefabProvider.FastUsageButton, new ShowParams()
            {
                DownLayer = true,
                BlockNewLevelShow = false,
                ChangeStateToEmpty = false,
                HidePreviousWindows = false,
                AllowReplayKit = true,
            });
            ShowPotion(PotionEnum.MegaPotion, _fastUsageGo.GetComponent<FastUsageView>());
        }
    }
}
