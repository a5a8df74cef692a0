/*
 * Declares a window type that holds only a private key-name constant.
 */
namespace MyBear.UI.View.DebugV {
    using UnityEngine;
    using UnityEngine.UI;

    public class DebugView : StandartWindow {
        private const string DebugTabIndexKey = "DebugTabIndex";
    }
}
