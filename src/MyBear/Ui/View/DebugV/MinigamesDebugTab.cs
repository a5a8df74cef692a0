namespace MyBear.UI.View.DebugV {
    using global::Config.MyBearConfig.Minigames;
    using MyBear.Minigames;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;

    public class MinigamesDebugTab : SceneObject {
    }
}
