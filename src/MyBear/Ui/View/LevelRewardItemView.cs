/*
 * Base reward row exposing its serialized button, which GetLevelView wires to open the reward.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class LevelRewardItemView : SceneObject
    {
        [SerializeField] private Button _button;

        public Button Button
        {
            get { return _button; }
        }
    }
}
