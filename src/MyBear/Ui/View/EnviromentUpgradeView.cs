/*
 * Declares a scene-bound view component that has no members and adds no behaviour to its base.
 */
namespace MyBear.UI.View {
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;
    using Store;
    using Controllers.Coins;
    using global::Config.MyBearConfig.Coins;
    using Purchases;
    using MyBear.GameState;
    using MyBear.UI.View; using UnityEngine.EventSystems;


    public class EnviromentUpgradeView : SceneObject {
    }
}
