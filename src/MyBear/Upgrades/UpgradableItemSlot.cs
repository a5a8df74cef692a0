using System;
using Config.MyBearConfig.Items.UpgardableItems;
using MyBear.Game;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.Upgrades
{
    public class UpgradableItemSlot : EnviromentSlot
    {
        public GameObject TutorPosStart;
        public GameObject TutorPosFinish;

        public override Type ItemType { get; protected set; }

        public override void Awake()
        {
            base.Awake();
            ItemType = typeof(UpgradeItem);
        }

        // Clicks the slot from code: every click handler on the slot and its item gets the click.
        public void OnPointerClick(PointerEventData eventData)
        {
            foreach (var handler in GetComponentsInChildren<IPointerClickHandler>())
            {
                handler.OnPointerClick(eventData);
            }
        }
    }
}
