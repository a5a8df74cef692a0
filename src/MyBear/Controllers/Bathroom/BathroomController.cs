/*
 * Runs the bath and wash sub-scenes. When the environment changes to Bath or Wath, it shows a back
 * button and sets up that scene's tools: soap and shower for Bath, cleaner and brush for Wath. On
 * any other environment it tears them down. Tools report cleaning progress through
 * OnRewardClaimed, which pays each reward type at most once per controller instance, scales the
 * configured coin amount by the purity change, and spawns coins. Init must run before environment
 * changes arrive, because it subscribes to them and fills the config references and reward flags
 * the handlers use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Animation.Character;
using Config.MyBearConfig.Bathroom;
using Config.MyBearConfig.Coins;
using MyBear.Controllers.Coins;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.Store;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.Bathroom;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MyBear.Controllers.Bathroom
{
    public class BathroomController : SceneObject
    {
        public const string TakingShower = "Taking_shower";
        public const string FinishingShower = "Finish_shower";
        public const string Soaped = "Is_soaped";
        public const string Cleaner = "Vac";
        public const string Brush = "Brush";

        /// <summary>
        /// Set true on the character's Handler when soap is shaken off in OnBodyPartClickBath.
        /// </summary>
        private const string Shaking = "Shaking";

        /// <summary>
        /// Parents for the tools: bath tools go under _bathInventoryPlace and wash tools under
        /// _wathInventoryPlace.
        /// </summary>
        [SerializeField] private Transform _bathInventoryPlace;
        [SerializeField] private Transform _wathInventoryPlace;

        [SerializeField] private Soap _soapPrefab;
        [SerializeField] private ShowerSweeper _showerFxPrefab;
        [SerializeField] private Cleaner _cleanerPrefab;
        [SerializeField] private Brush _brushPrefab;

        private Soap _soap;
        private Brush _brush;
        private Shower _shower;
        private Cleaner _cleaner;
        private CoinsConfig _coinsConfig;
        private BathroomConfig _bathroomConfig;
        private CoinsSpawner _coinsSpawner;
        private SoapsudsPlace _soapsudsPlace;
        private CharacterAnimationController _character;
        private Window _backButton;

        /// <summary>
        /// Holds one flag per CoinsReward.Type, filled with false in Init. Once a type's flag is
        /// true, later payouts for that type are blocked.
        /// </summary>
        private Dictionary<CoinsReward.Type, bool> _isRewardGiven = new Dictionary<CoinsReward.Type, bool>();

        #region Dependencies

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public MyBear.Ui.UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }
        
        #endregion


        public void Init()
        {
            EnvironmentStateController.ChangeEnviroment += OnChangeEnvironment;
            _bathroomConfig = ConfigProviderProxy.ConfigProvider.BathroomConfig;
            _coinsConfig = ConfigProviderProxy.ConfigProvider.CoinsConfig;
            _coinsSpawner = FindObjectOfType<CoinsSpawner>();

            // Init must run only once, because Dictionary.Add throws on the duplicate keys a
            // second call would add.
            foreach (CoinsReward.Type type in Enum.GetValues(typeof(CoinsReward.Type)))
            {
                _isRewardGiven.Add(type, false);
            }

        }

        private void OnDestroy()
        {
            EnvironmentStateController.ChangeEnviroment -= OnChangeEnvironment;
        }


        private void OnChangeEnvironment(EnviromentEnum environmentEnum)
        {
            // HideParts receives false for Bath and Wath and true for every other environment.
            UiController.HideParts(!(environmentEnum == EnviromentEnum.Bath || environmentEnum == EnviromentEnum.Wath));

            if (environmentEnum == EnviromentEnum.Bath)
            {
                ShowBackButton();
                
                // For Bath, the soap is a new instance, while the soapsuds place, shower and
                // character are existing scene objects found by type.
                _soapsudsPlace = FindObjectOfType<SoapsudsPlace>();
                _soap = Instantiate(_soapPrefab, _bathInventoryPlace, false);
                _soap.Init(_bathroomConfig, OnRewardClaimed);
                
                _shower = FindObjectOfType<Shower>();
                _shower.Init(_bathroomConfig, _bathInventoryPlace ,_showerFxPrefab, OnRewardClaimed);
                
                _character = FindObjectOfType<CharacterAnimationController>();
                // Clicking the character's body goes to OnBodyPartClickBath, which rinses off the
                // soap.
                _character.BodyPartClick = OnBodyPartClickBath;


                
            }
            else if (environmentEnum == EnviromentEnum.Wath)
            {
                ShowBackButton();
                
                _cleaner = Instantiate(_cleanerPrefab, _wathInventoryPlace, false);
                _cleaner.Init(_bathroomConfig, OnRewardClaimed);

                _brush = Instantiate(_brushPrefab, _wathInventoryPlace, false);
                _brush.Init(_bathroomConfig, OnRewardClaimed);

                // The cleaner and the brush each get a reference to the other.
                _cleaner.GiveBrush(_brush);
                _brush.GiveCleaner(_cleaner);
            }
            else
            {
                // On leaving either sub-scene, the body click becomes a no-op and each tool that
                // still exists is destroyed, including the shower found in the scene.
                DestroyBackButton();
                if (_character != null)
                    _character.BodyPartClick = () => { };
                if (_soap != null)
                    Destroy(_soap.gameObject);
                if (_shower != null)
                    Destroy(_shower.gameObject);
                if (_cleaner != null)
                    Destroy(_cleaner.gameObject);
                if(_brush != null)
                    Destroy(_brush.gameObject);
                if (_soapsudsPlace != null)
                    _soapsudsPlace.Clear();
            }
        }

        private void ShowBackButton()
        {
            // The back button is kept out of the window stack, leaves the previous windows
            // visible, and allows the ReplayKit button.
            _backButton = UiController.ShowWindow<Window>(PrefabProviderProxy.PrefabProvider.SubstateBack, new MyBear.Ui.ShowParams()
            {
                PutInStack = false,
                BlockAnimationSounds = false,
                ChangeStateToEmpty = false,
                HidePreviousWindows = false,
                AllowReplayKit = true,
                ShowReplayKitButton = true
            });
            // Points the back button's navigation at the Bathroom environment.
            _backButton.GetComponentInChildren<NavigationButton>().SetState(EnviromentEnum.Bathroom);


        }
        private void DestroyBackButton()
        {
            if(_backButton!=null)
                _backButton.Hide();
        }
        
        private void OnBodyPartClickBath()
        {
            // Acts only when soapsuds are present. It clears the soaped flag, starts shaking and
            // fades all the suds.
            if (_soapsudsPlace.Count > 0)
            {
                _character.Handler[Soaped] = false;
                _character.Handler[Shaking] = true;
                _soapsudsPlace.FadeAll();
            }
        }

        

        private void OnRewardClaimed(CoinsReward.Type rewardType, float purityDiff)
        {
            // The flag is set before the payout, so any later claim of this type is ignored. This
            // holds even if the payout was zero or the config had no entry for the type.
            if (!_isRewardGiven[rewardType])
            {
                _isRewardGiven[rewardType] = true;

                CoinsReward coinsReward = _coinsConfig.Rewards.FirstOrDefault(x => x.RewardType == rewardType);
                if (coinsReward != null)
                {
                    SendReward(coinsReward.Amount, purityDiff, rewardType);
                }
                else
                {
                    Debug.LogErrorFormat("There is no coin reward for {0} in config", rewardType);
                }
            }
        }


        private void SendReward(int value, float diff, CoinsReward.Type rewardType)
        {
            // Treats the purity change as a percentage and rounds up. For example, 10 coins with a
            // diff of 25 gives ceil(2.5) = 3. A zero or negative diff gives nothing.
            var amount = Mathf.CeilToInt(value * diff / 100);

            if (amount > 0)
            {
                GameStateProvider.Money.AddMoney(Currencies.Soft, amount);
                // Coins appear at the place configured for this reward type.
                _coinsSpawner.SpawnCoins(rewardType);
            }
        }
    }
}
