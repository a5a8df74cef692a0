/*
 * Builds a debug panel of buttons from the scene's character animator: one button per trigger
 * parameter, sorted by name, plus one per interactive bird event when a birds controller exists.
 * Each button is a clone of a hidden template, placed under a shared root whose height is resized
 * to fit them all. Pressing any of these buttons, or the age button, hides the debug view and then
 * acts on the animator or the birds controller.
 */
namespace MyBear.UI.View.DebugV {
    using System.Linq;
    using DRARITEC.Animation;
    using UnityEngine;
    using UnityEngine.UI;

    public class AnimationDebugTab : MonoBehaviour {
        [SerializeField] private DebugView _debugView;

        [Space] [SerializeField] private Button _triggerButton;

        [SerializeField] private RectTransform _root;

        [Space] [SerializeField] private Slider _ageSlider;

        [SerializeField] private Button _ageButton;

        private BaseAnimationController _animController;

        private void Start() {
            // The template stays hidden; only its clones are shown.
            _triggerButton.gameObject.SetActive(false);

            _animController = FindObjectOfType<global::Animation.Character.CharacterAnimationController>();

            AnimatorControllerParameter[] triggerParams = _animController.Handler.Animator.parameters
                .Where(p => p.type == AnimatorControllerParameterType.Trigger).OrderBy(p => p.name).ToArray();

            foreach (var triggerParam in triggerParams) {
                var trigger = Instantiate(_triggerButton, _root);
                var parameterName = triggerParam.name;
                trigger.GetComponentInChildren<Text>(true).text = parameterName;
                trigger.onClick.AddListener(() => { ActivateTrigger(parameterName); });

                trigger.gameObject.SetActive(true);
            }

            var birdsController = FindObjectOfType<InteractiveBird.InteractiveBirdsController>();
            var countTriggers = 0;

            if (birdsController != null) {
                countTriggers = birdsController.EventsCount;

                for (var i = 0; i < countTriggers; i++) {
                    // The for-loop variable is shared across iterations, so the lambda captures
                    // this copy; without it every button would fire event countTriggers.
                    var index = i;
                    var trigger = Instantiate(_triggerButton, _root);
                    trigger.GetComponentInChildren<Text>(true).text = $"IBird event {i}";
                    trigger.onClick.AddListener(() => CallInteractiveBirdEvent(birdsController, index));

                    trigger.gameObject.SetActive(true);
                }
            }

            var spacing = _root.GetComponent<VerticalLayoutGroup>().spacing;
            var rootSize = _root.sizeDelta;
            // The root's height is the button height times the count plus the spacing between
            // neighbours: 5 buttons of height 40 with spacing 10 give 5*40 + 4*10 = 240.
            var countButtons = triggerParams.Length + countTriggers;
            _root.sizeDelta = new Vector2(rootSize.x, _triggerButton.GetComponent<RectTransform>().sizeDelta.y *
                                                      countButtons + spacing * (countButtons - 1));

            var ageText = _ageButton.GetComponentInChildren<Text>();
            _ageSlider.onValueChanged.AddListener(f => { ageText.text = _ageSlider.value.ToString("N2"); });
            // The label listener is attached before this reset, so a reset that changes the value
            // also refreshes the text, which shows two decimals.
            _ageSlider.value = _ageSlider.minValue;
            _ageButton.onClick.AddListener(SetAge);
        }

        private void CallInteractiveBirdEvent(InteractiveBird.InteractiveBirdsController birdsController, int index) {
            birdsController.CallEvent(index);
            _debugView.Hide();
        }

        private void ActivateTrigger(string triggerName) {
            _debugView.Hide();
            _animController.Handler[triggerName] = true;
        }

        private void SetAge() {
            _debugView.Hide();
            _animController.Handler.Animator.SetFloat("Age", _ageSlider.value);
        }
    }
}
