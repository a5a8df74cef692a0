/*
 * Abstract slot base: an editor-set category exposed read-only, the runtime object in the slot,
 * and an item type that subclasses set.
 */
using System;
using Config.MyBearConfig;
using Config.MyBearConfig.Items.UpgardableItems;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Upgrades
{
    public abstract class EnviromentSlot : SceneObject
    {
        #region Contents
        #region UnityEditorFields
        [SerializeField] private Categories _category;
        #endregion

        #region GameFields
        /// <summary>
        /// NonSerialized keeps Unity from saving this runtime reference with the scene or prefab.
        /// </summary>
        [NonSerialized] public GameObject ItemInSlot;
        #endregion
        #endregion

        #region Properties
        public Categories Category
        {
            get { return _category; }
        }

        #endregion

        public abstract Type ItemType { get; protected set; }
    }
}
