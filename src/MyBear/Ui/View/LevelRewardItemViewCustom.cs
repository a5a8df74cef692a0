/*
 * A reward row with a text and an image that GetLevelView fills in, and an arrow icon that is
 * hidden before the tutorial is finished.
 */
using MyBear.GameState;
using MyBear.Ui.Common;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class LevelRewardItemViewCustom : LevelRewardItemView
    {
        [SerializeField] private Text _text;
        [SerializeField] private Image _image;
        [SerializeField] private GameObject _arrowIcon;
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        public Text Text
        {
            get { return _text; }
        }

        public Image Image
        {
            get { return _image; }
        }

        private void Start()
        {
            // Before the tutorial is complete, the row cannot be clicked and its ButtonListener is
            // disabled; this needs a ButtonListener on the same object.
            if (!GameStateProvider.GameState.TuttorialComplete)
            {
                _arrowIcon.SetActive(false);
                Button.interactable = false;
                GetComponent<ButtonListener>().enabled = false;
            }
        }
    }
}
