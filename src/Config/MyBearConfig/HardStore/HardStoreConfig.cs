/*
 * The hard currency packs: those listed in the hard store, and those offered only when hard currency
 * runs short.
 */
using System.Collections.Generic;
using MyBear.Config.Purchases;
using UnityEngine;

namespace Config.MyBearConfig.HardStore
{
    public class HardStoreConfig : ScriptableObject
    {
        public List<PurchaseSettingsHardMoneyHardStore> PurchaseSettings = new List<PurchaseSettingsHardMoneyHardStore>();
        public List<PurchaseSettingsHardMoneyHardStore> SituationInvisibleInStore = new List<PurchaseSettingsHardMoneyHardStore>();
    }
}
