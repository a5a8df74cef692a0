/*
 * Checks SceneObjectBuilder's injection: after a type is registered as a singleton or as a
 * component on a named scene object, objects constructed later, such as UpgradeStore and
 * UpgradeParams, come out with it filled in, and the tests compare those members by reference.
 */
using DRARITEC.TimeManagement;
using MyBear.Character.Actions;
using MyBear.GameState;
using MyBear.Store;
using MyBear.TimeUtils;
using MyBear.UI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    public class DependencyTests : PlayerTest
    {
        private readonly SceneObjectBuilder _builder = new SceneObjectBuilder();

        /// <summary>
        /// Both components sit on one object named "TimeProvider", the name both registrations look
        /// for.
        /// </summary>
        private static GameObject TimeProvider()
        {
            var go = new GameObject("TimeProvider");
            go.AddComponent<TimeParamsController>();
            go.AddComponent<TimeUpgradeController>();
            return go;
        }

        [Fact]
        public void SceneObjectsAreFoundByNameAndTypeAndSingletonsAreShared()
        {
            _builder.RegisterSingleton<GameStateProvider>();
            _builder.RegisterSingleton<CurrentTimeProvider>();
            _builder.RegisterSceneObject<TimeParamsController>("TimeProvider", null);
            _builder.RegisterSceneObject<TimeUpgradeController>("TimeProvider", null);
            var provider = TimeProvider();

            var store = new UpgradeStore(null, null);

            Assert.Same(provider.GetComponent<TimeUpgradeController>(), store.TimeUpgradeController);
            // The controller and the store hold the same GameStateProvider, so the singleton is
            // shared.
            Assert.Same(provider.GetComponent<TimeParamsController>().GameStateProvider, store.GameStateProvider);
            // Without this, two nulls would also pass the Same check above.
            Assert.NotNull(store.GameStateProvider);
        }

        [Fact]
        public void ADestroyedOrMissingSceneObjectIsLookedUpAgain()
        {
            _builder.RegisterSceneObject<TimeUpgradeController>("TimeProvider", null);
            Assert.Null(new UpgradeStore(null, null).TimeUpgradeController);

            var first = TimeProvider();
            Assert.Same(first.GetComponent<TimeUpgradeController>(), new UpgradeStore(null, null).TimeUpgradeController);

            // DestroyImmediate removes the object at once rather than at the end of the frame; the
            // next store must then get the replacement, not the old reference.
            Object.DestroyImmediate(first);
            var second = TimeProvider();
            Assert.Same(second.GetComponent<TimeUpgradeController>(), new UpgradeStore(null, null).TimeUpgradeController);
        }

        [Fact]
        public void ASingletonIsMadeOnFirstUseWithTheSceneObjectsOfThatTime()
        {
            _builder.RegisterSingleton<ActionsHandler>();
            _builder.RegisterSceneObject<ConfigProviderProxy>("ConfigProvider", null);
            _builder.RegisterSingleton<GameStateProvider>();
            var proxy = new GameObject("ConfigProvider").AddComponent<ConfigProviderProxy>();

            // Constructing UpgradeParams is the ActionsHandler's first use, so it is made only
            // now, after the proxy exists, and picks that proxy up.
            var upgrades = new MyBear.Upgrades.UpgradeState.UpgradeParams();

            Assert.Same(proxy, upgrades.ActionsHandler.ConfigProviderProxy);
        }
    }
}
