/*
 * Keeps the character's animation sounds muted or unmuted to match the UI's animation-sound block
 * flag. On Start it subscribes to environment changes and to the flag, finds the character in the
 * scene, and applies the flag. On each environment change it unmutes the previously found
 * character, looks the character up again and reapplies the flag.
 */
using Animation.Character;
using UnityDI;
using UnityDI.SceneObjectBinding;
using Object = UnityEngine.Object;

namespace MyBear.Character
{
    public class CharacterSoundController : SceneObject
    {
        private CharacterAnimationController _character;

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public Ui.UiController UiController { get; set; }

        private void Start()
        {
            EnvironmentStateController.ChangeEnviroment += OnChangeState;
            UiController.OnBlockAnimationSoundsChanged += SetMuteSounds;

            SetCharacter();

            SetMuteSounds(UiController.IsAnimationSoundsBlocked);
        }

        private void OnChangeState(Enums.EnviromentEnum environment)
        {
            // Clears the mute on the character found before the change, because SetCharacter
            // replaces that reference.
            SetMuteSounds(false);
            SetCharacter();
            SetMuteSounds(UiController.IsAnimationSoundsBlocked);
        }

        private void SetMuteSounds(bool isMuted)
        {
            // _character is null when the scene has no CharacterAnimationController, and muting is
            // then skipped.
            if (_character != null)
                _character.MuteSounds(isMuted);
        }


        private void SetCharacter()
        {
            _character = FindObjectOfType<CharacterAnimationController>();
        }
    }
}
