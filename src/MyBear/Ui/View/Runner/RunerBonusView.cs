/*
 * Holds a single button for a bonus element in the runner UI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Runner
{

    public class RunerBonusView : MonoBehaviour
    {
        public Button Button;
    }

}
