/*
 * Saved minigame state: the record and tutorial flag of each minigame, and the soft money multiplier bought for
 * minigame rewards (1 until the x2 offer is bought).
 */
using System;
using MyBear.Minigames.Memory;

namespace MyBear.Minigames
{
    [Serializable]
    public class MinigamesParams
    {
        public BirdsParams BirdsParams;
        public LabyrinthParams LabyrinthParams;
        public MemoryParams MemoryParams;
        public float SoftMultiplier = 1f;

        public MinigamesParams()
        {
            BirdsParams = new BirdsParams();
            LabyrinthParams = new LabyrinthParams();
            MemoryParams = new MemoryParams();
        }
    }
}
