namespace MyBear.UI.View.DebugV {
    using global::Config.MyBearConfig.Chests;
    using UnityEngine;
    using UnityDI.SceneObjectBinding;
    using MyBear.Chests;

    public class ChestsDebugTab : SceneObject {
    }
}
