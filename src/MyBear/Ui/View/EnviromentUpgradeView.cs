namespace MyBear.UI.View {
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;
    using Store;
    using Result;
    using global::Config.MyBearConfig.Rooms;
    using Controllers.Coins;
    using global::Config.MyBearConfig.Coins;
    using Config.Data;
    using Purchases;
    using MyBear.GameState;
    using MyBear.UI.View; using UnityEngine.EventSystems;
    using MyBear.Config.Enviroment;


    public class EnviromentUpgradeView : SceneObject {
    }
}
