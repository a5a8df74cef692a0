/*
 * The rate at which hard currency stands in for soft currency.
 */
using UnityEngine;

namespace Config.MyBearConfig.CurencyStock
{
    public class CurencyStockConfig : ScriptableObject
    {
        public int SoftForOneHard;
    }
}
