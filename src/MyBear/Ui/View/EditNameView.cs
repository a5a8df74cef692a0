/*
 * Exposes a single input field reference, Name, for other code to use.
 */
namespace MyBear.UI.View {
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class EditNameView : MonoBehaviour {
        public InputField Name;
    }
}
