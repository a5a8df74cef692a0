/*
 * Gives other code one entry point to the plate carousel: it forwards plate setup, plate removal
 * and plate listing to the KitchenPlateScroll it holds, and exposes that scroll for event
 * subscription.
 */
using System.Collections.Generic;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.UI.View.KitchenTable
{
    public class KitchenTableView : SceneObject
    {
        [SerializeField] private KitchenPlateScroll _itemsContainer;

        [Dependency]
        public UiController UiController { get; set; }

        public KitchenPlateScroll KitchenPlateScroll
        {
            get { return _itemsContainer; }
        }

        public void Init(int plateCount, bool showButtons)
        {
            _itemsContainer.Init(plateCount, showButtons);
        }

        public void RemovePlate(GameObject plate)
        {
            // The plate must currently be in the carousel.
            _itemsContainer.RemoveEmptyFood(plate);
        }

        public List<TableItem> GetTableItems()
        {
            return _itemsContainer.GetCurrentPlates();
        }
    }
}
