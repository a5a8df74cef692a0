/*
 * Scene-bound button that opens the hard store through the injected HardStoreController when
 * clicked; the controller is read at click time, not in Start.
 */
using MyBear.Store;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine.UI;

namespace MyBear.UI.View.Store
{
    public class StoreNavigationButton : SceneObject
    {
        public Button Button;

        [Dependency]
        public HardStoreController HardStoreController { get; set; }

        private void Start()
        {
            Button.onClick.AddListener(() => HardStoreController.ShowHardStore());
        }
    }
}
