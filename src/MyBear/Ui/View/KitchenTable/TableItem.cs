/*
 * Groups a plate's PlateEat, group id and button; AddStoreButtonListener forwards to PlateEat,
 * which adds its listener only once.
 */
using MyBear.Ui.Common;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.KitchenTable
{
    public class TableItem : MonoBehaviour
    {
        public PlateEat Eat;
        public string GroupId;
        public Button Button;

        public void AddStoreButtonListener()
        {
            Eat.AddButtonListener();
        }
    }
}
