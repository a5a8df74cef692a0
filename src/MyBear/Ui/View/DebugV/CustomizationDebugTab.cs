/*
 * Declares a scene-bound tab component with no behaviour of its own.
 */
namespace MyBear.UI.View.DebugV {
    using Store;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using MyBear.UI.View.Customization;

    public class CustomizationDebugTab : SceneObject {
    }
}
