/*
 * The random chest earned with time, opened for free; each one earned is kept in the save until opened.
 */
using System;

namespace Config.MyBearConfig.Chest
{
    [Serializable]
    public class TimeChest : RandomChest
    {
    }
}
