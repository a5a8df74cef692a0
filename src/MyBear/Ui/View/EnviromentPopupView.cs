/*
 * A scene-bound popup view that exposes its navigation button and text label through read-only
 * properties, so other code can read them but not replace them.
 */
namespace MyBear.UI.View {
    using Enums;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;

    public class EnviromentPopupView : SceneObject {
        [SerializeField] private NavigationButton _upGrade;
        [SerializeField] private Text _upgradeText;

        public NavigationButton UpgradeButton {
            get {
                return _upGrade;
            }
        }

        public UnityEngine.UI.Text Text {
            get {
                return _upgradeText;
            }
        }
    }
}
