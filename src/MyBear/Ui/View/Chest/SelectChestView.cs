/*
 * Holds references for the chest selection screen: debug text, opening animator, a button and the
 * chest slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Chest
{
    public class SelectChestView : MonoBehaviour
    {
        public Text ChestDebugText;
        public Animator ChestOpenAnimator;
        public Button Button;
        
        public List<ChestViewItem> ChestViewItems;

        private void Start ()
        {
             // The debug text starts hidden.
             ChestDebugText.gameObject.SetActive(false);   
        }
    }
}
