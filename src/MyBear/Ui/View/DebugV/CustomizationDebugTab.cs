namespace MyBear.UI.View.DebugV {
    using global::Config.MyBearConfig.Customization;
    using global::Config.MyBearConfig.Customization.ConcreteThings;
    using Store;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using MyBear.UI.View.Customization;

    public class CustomizationDebugTab : SceneObject {
    }
}
