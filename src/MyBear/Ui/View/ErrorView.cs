/*
 * Holds two text references, a title and a message, for other code to fill.
 */
namespace MyBear.UI.View {
    using UnityEngine;
    using UnityEngine.UI;

    public class ErrorView : MonoBehaviour {
        public Text Title, Message;
    }
}
