/*
 * Puts the bear to bed and wakes it. The bedroom lamp hands itself over on every spawn; a tap on
 * it shakes it and toggles sleep: Fatigue.InBed and Sleeping, the lamp light, the day/night shading
 * and the character's "Sleep" flag. The bear wakes by itself when fatigue is full again or when
 * Sleeping is cleared elsewhere (time spent in background). Init restores the saved state at once.
 */
using Animation.Character;
using DRARITEC.Audio;
using MyBear.Character;
using MyBear.Enums;
using MyBear.Environment;
using MyBear.GameState;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace MyBear.Sleeping
{
    public class SleepingController : SceneObject
    {
        private const string ParametreSleep = "Sleep";

        private BedroomLamp _bedroomLamp;
        private bool _initialized;

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public DayNightShaderController DayNightShaderController { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        public BedroomLamp BedroomLamp
        {
            get { return _bedroomLamp; }
            set
            {
                if (_bedroomLamp != null)
                    _bedroomLamp.LampClick -= OnLampClick;
                _bedroomLamp = value;
                if (_bedroomLamp != null)
                    _bedroomLamp.LampClick += OnLampClick;
                UpdateLight();
            }
        }

        private Fatigue Fatigue { get { return GameStateProvider.Fatigue; } }

        public void Init()
        {
            // Sleeping may have been cleared by the background time before this Init.
            if (Fatigue.InBed && !Fatigue.Sleeping)
                Fatigue.InBed = false;
            Fatigue.OnMaxValue += OnFatigueMax;
            Fatigue.Awoke += WakeUp;
            EnvironmentStateController.ChangeEnviroment += OnChangeEnviroment;
            DayNightShaderController.SetTimeOfDayInstantly(!Fatigue.InBed);
            _initialized = true;
            UpdateLight();
        }

        private void OnLampClick()
        {
            _bedroomLamp.Shake();
            Sound.SFX0042_Lamp.Play();
            if (Fatigue.InBed)
                WakeUp();
            else
                FallAsleep();
        }

        private void FallAsleep()
        {
            Fatigue.InBed = true;
            Fatigue.Sleeping = true;
            Sound.SFX0043_Sleep.Play();
            SetNight(true);
        }

        private void WakeUp()
        {
            if (!Fatigue.InBed)
                return;
            Fatigue.InBed = false;
            Fatigue.Sleeping = false;
            SetNight(false);
        }

        private void OnFatigueMax()
        {
            if (Fatigue.Sleeping)
                WakeUp();
        }

        private void SetNight(bool night)
        {
            UpdateLight();
            DayNightShaderController.SetTimeOfDay(!night);
            SetCharacterSleep(night);
        }

        private void UpdateLight()
        {
            // A lamp may hand itself over before Init, when the saved state is not read yet.
            if (_initialized && _bedroomLamp != null)
                _bedroomLamp.SetFxLightActive(!Fatigue.InBed);
        }

        private void OnChangeEnviroment(EnviromentEnum state)
        {
            // The bedroom's character is enabled anew on each visit, so its flag is set again.
            if (state == EnviromentEnum.Bedroom && Fatigue.Sleeping)
                SetCharacterSleep(true);
        }

        private void SetCharacterSleep(bool sleep)
        {
            if (EnvironmentStateController.CurrentState != EnviromentEnum.Bedroom)
                return;
            var character = FindObjectOfType<CharacterAnimationController>();
            if (character != null)
                character.Handler[ParametreSleep] = sleep;
        }
    }
}
