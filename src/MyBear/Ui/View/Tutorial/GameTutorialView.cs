/*
 * Holds the skip and next buttons and the text of a game tutorial view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Tutorial
{

    public class GameTutorialView : MonoBehaviour
    {
        public Button ButtonSkip;
        public Text Text;
        public Button ButtonNext;
    }
}
