/*
 * Declares a scene-bound tab component with no behaviour of its own.
 */
namespace MyBear.UI.View.DebugV {
    using UnityEngine;
    using UnityDI.SceneObjectBinding;
    using MyBear.Chests;

    public class ChestsDebugTab : SceneObject {
    }
}
