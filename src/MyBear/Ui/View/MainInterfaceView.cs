using System;
using System.Collections.Generic;
using System.Globalization;
using Config.MyBearConfig.Hints;
using Controllers.Ui;
using MyBear.Audio;
using MyBear.Character;
using MyBear.Enums;
using MyBear.FastUsage;
using MyBear.GameState;
using MyBear.LocalizationHelpers;
using MyBear.UI.View.Customization;
using MyBear.UI.View.Currency;
using MyBear.UI.View.DefferredOffers;
using MyBear.UI.View.Experience;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class MainInterfaceView : SceneObject, ILocalized
    {
        [SerializeField] List<Button> _buttons;
        [SerializeField] GameObject _hideable;
        [SerializeField] MainSliderView _happiness;
        [SerializeField] MainSliderView _hunger;
        [SerializeField] MainSliderView _fatigue;
        [SerializeField] MainSliderView _purity;
        [SerializeField] ExperienceSlider _experienceSlider;
        [SerializeField] Text _textLevel;
        [SerializeField] ToggleWithClick _voiceToggle;
        [SerializeField] Button _bonusButton;
        [SerializeField] Text _bonusText;

        public List<DefferredOfferView> DefferredOfferViews;

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public LevelController LevelController { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public SimpleVoiceListener SimpleVoiceListener { get; set; }

        [Dependency]
        public Ui.UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public FastUsageController FastUsageController { get; set; }

        [Dependency]
        public MessageWindowController MessageWindowController { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        public void SetHideable(bool isOn)
        {
            _hideable.SetActive(isOn);
            var currencyView = GetComponentInChildren<CurrencyView>(true);
            if (currencyView != null)
            {
                currencyView.gameObject.SetActive(isOn);
            }
            if (FastUsageController != null)
            {
                FastUsageController.SetFastUsageActive(isOn);
            }
        }

        float PurityVal
        {
            get { return _purityVal; }
            set
            {
                _purityVal = value;
                if (_purityVal > 100)
                {
                    _purityVal = 100;
                }
                else if (_purityVal < 0)
                {
                    _purityVal = 0;
                }
                UpdatePuritySlider();
            }
        }

        float PurityFaceVal
        {
            get { return _purityFaceVal; }
            set
            {
                _purityFaceVal = value;
                if (_purityFaceVal > 100)
                {
                    _purityFaceVal = 100;
                }
                else if (_purityFaceVal < 0)
                {
                    _purityFaceVal = 0;
                }
                UpdatePuritySlider();
            }
        }

        public List<Button> Buttons
        {
            get { return _buttons; }
        }

        public Slider Happiness
        {
            get { return _happiness.Slider; }
        }

        public Slider Hunger
        {
            get { return _hunger.Slider; }
        }

        public Slider Fatigue
        {
            get { return _fatigue.Slider; }
        }

        public Slider Purity
        {
            get { return _purity.Slider; }
        }

        void Start()
        {
            HandleBonus();
            HandleParams();
            HandleExperience();            
        }

        private void HandleParams()
        {
            CharacterParams characterParams = GameStateProvider.GameState.CharacterParams;
            
            _happiness.Slider.value = characterParams.Happiness.Value;
            _hunger.Slider.value = characterParams.Hunger.Value;
            _fatigue.Slider.value = characterParams.Fatigue.Value;

            SetSliderColor(characterParams.Happiness, _happiness);
            SetSliderColor(characterParams.Fatigue, _fatigue);
            SetSliderColor(characterParams.Hunger, _hunger);
            
            characterParams.Happiness.Subject.Subscribe(f =>
            {
                _happiness.Slider.value += f;
                SetSliderColor(characterParams.Happiness, _happiness);
            });
            characterParams.Fatigue.Subject.Subscribe(f =>
            {
                _fatigue.Slider.value += f;
                SetSliderColor(characterParams.Fatigue, _fatigue);
            });
            characterParams.Hunger.Subject.Subscribe(f =>
            {
                _hunger.Slider.value += f;
                SetSliderColor(characterParams.Hunger, _hunger);
            });

            _purityVal = characterParams.Purity.Value;            
            _purityFaceVal = characterParams.PurityFace.Value;
            UpdatePuritySlider();           
            
            characterParams.Purity.Subject.Subscribe(f =>
            {
                if (EnvironmentStateController.CurrentState == EnviromentEnum.Bath && f < 0)
                {
                    return;
                }
                PurityVal +=  f;
            });
            characterParams.PurityFace.SubjectBrush.Subscribe(f =>
            {
                PurityFaceVal += f;
            });
            characterParams.PurityFace.SubjectCleaner.Subscribe(f =>
            {
                PurityFaceVal += f;
            });
        }
        
        private void HandleBonus()
        {
            GameStateProvider.Experience.BonuSubject.Subscribe(f =>
            {
                _bonusText.text = f.ToString(CultureInfo.InvariantCulture);
            });
            _bonusButton.onClick.AddListener(() =>
            {
                var view =
                    UiController.ShowWindow<ExperienceBonusView>(
                        PrefabProviderProxy.PrefabProvider.ExpBonus,
                        new Ui.ShowParams()
                        {
                            ChangeStateToEmpty = false,
                            HidePreviousWindows = false,
                            BlockVoiceListener = true
                        });
                
                view.BonusText.text = Localize(view.HaveKey);
                
                view.TextBonusBought.GetComponent<UnityUi.Localization.UiTextCodeLocalizer>().Localize(GameStateProvider.Experience.Bonus.ToString(CultureInfo.InvariantCulture));
            });
            _bonusText.text = GameStateProvider.Experience.Bonus.ToString(CultureInfo.InvariantCulture);
        }

        private void HandleExperience()
        {
            LevelController.SetExpSlider(_experienceSlider, _textLevel);
            CharacterParams characterParams = GameStateProvider.GameState.CharacterParams;
            MyBear.Character.Experience experience = characterParams.Experience;            
            _experienceSlider.Value = (LevelController.ToNextLevel == 0) ? 100 : (experience.Value / LevelController.ToNextLevel) * 100;
            _textLevel.text = experience.Level.ToString();

            LevelController.ExpChangedSubject.Subscribe(exp =>
            {
                _experienceSlider.ExpChanged((LevelController.ToNextLevel == 0) ? 100 : exp / LevelController.ToNextLevel * 100);
            });
            
            LevelController.LvlChangedSubject.Subscribe(lvl => { _experienceSlider.LevelIncreased(); });
        }

        float _purityVal;
        float _purityFaceVal;

        public void SetSoundToggle()
        {
            var permission = false;
#if UNITY_ANDROID && !UNITY_EDITOR
            permission = UniAndroidPermission.IsPermitted(AndroidPermission.RECORD_AUDIO);
#else
            permission = UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA);
#endif
            Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(l =>
            {
                _voiceToggle.isOn = permission;
                SimpleVoiceListener.EnableFromToggle = _voiceToggle.isOn;
                if (!permission)
                {
                    _voiceToggle.interactable = false;
                    _voiceToggle.OnClick += () =>
                        MessageWindowController.ShowMessageWindow(SysteMessageType.None,
                            SysteMessageType.PermissionRequest);
                }
                else
                {
                    _voiceToggle.onValueChanged.AddListener(b =>
                    {
                        PlayerPrefs.SetInt("VoiceToogle", b ? 1 : 0);
                        SimpleVoiceListener.EnableFromToggle = b;
                    });
                    if (PlayerPrefs.HasKey("VoiceToogle"))
                    {
                        _voiceToggle.isOn = Convert.ToBoolean(PlayerPrefs.GetInt("VoiceToogle"));
                    }
                }
            });
        }

        void SetSliderColor(Parametr param, MainSliderView sliderView)
        {
            if (sliderView.Slider.value <= ParametrHintConfig.GetParametr(param).CritValue)
            {
                sliderView.Front.color = ParametrHintConfig.CriticalFront;
                sliderView.Back.color = ParametrHintConfig.CriticalBack;
            }
            else
            {
                sliderView.Front.color = ParametrHintConfig.NormalFront;
                sliderView.Back.color = ParametrHintConfig.NormalBack;
            }
        }

        ParametrHintConfig ParametrHintConfig
        {
            get { return ConfigProviderProxy.ParametrHintConfig; }
        }

        void UpdatePuritySlider()
        {
            Purity.value = (PurityVal + PurityFaceVal)/2;
            SetSliderColor(GameStateProvider.GameState.CharacterParams.Purity, _purity);
        }

        public string Localize(string key)
        {
           return UnityUi.Localization.Localization.Get(key);
        }
    }
}
