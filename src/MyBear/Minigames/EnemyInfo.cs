/*
 * Start cell and prefab of one labyrinth enemy, gathered while the level is read and spawned after it.
 */
using UnityEngine;

namespace MyBear.Minigames
{
    public class EnemyInfo
    {
        public int PosX;
        public int PosY;
        public int EnemyIndex;
        public GameObject Enemy;
    }
}
