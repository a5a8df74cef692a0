/*
 * Holds an image, a text and a count label for a timed reward.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class TimeRewardView : MonoBehaviour
    {
        public Image Image;
        public Text Text;
        public Text Count;
    }
}
