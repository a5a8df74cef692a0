/*
 * Holds UI references for one chest slot.
 */
using MyBear.Environment;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Chest
{
    public class ChestViewItem : MonoBehaviour
    {
        public Button Button;
        public Image Image;
        public Image CurrencyImage;
        public Text CurrencyCount;
        public GameObject Position;
        
        public NavigationObject NavigationObject;

        private void Start()
        {
            // Replaces any inspector value with the first NavigationObject on this object or its
            // children.
            NavigationObject = GetComponentInChildren<NavigationObject>();
        }
    }
}
