/*
 * Declares a scene-bound tab component with no behaviour of its own.
 */
namespace MyBear.UI.View.DebugV {
    using MyBear.Minigames;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;

    public class MinigamesDebugTab : SceneObject {
    }
}
