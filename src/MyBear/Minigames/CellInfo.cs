/*
 * One cell of a labyrinth level, read from one token of the level grid. "Hero" marks the hero's start, "Enemy<n>"
 * an enemy's start, "Gate<n>" a closed gate that key "Key<n>" opens, "Life" a life pickup and "Exit..." the exit;
 * an empty token or "Wall..." is a wall, any other token (a road piece) is free to walk on. A cell holding several
 * tokens keeps the last one.
 */
using System;
using UnityEngine;

namespace MyBear.Minigames
{
    public class CellInfo
    {
        private const string HeroToken = "Hero";
        private const string EnemyToken = "Enemy";
        private const string GateToken = "Gate";
        private const string KeyToken = "Key";
        private const string LifeToken = "Life";
        private const string ExitToken = "Exit";
        private const string WallToken = "Wall";

        public bool isHeroStartCell;
        public bool isEnemyStartCell;
        public int EnemyId;

        public GameObject CurrentObj { get; set; }
        public int GateId { get; set; }
        public int KeyId { get; set; }
        public bool IsFree { get; set; }
        public bool IsLife { get; set; }
        public bool IsExit { get; private set; }
        public bool isHeroCurrentCell { get; set; }

        public void InitByName(string token)
        {
            IsFree = token.Length > 0 && !Is(token, WallToken);

            if (Is(token, HeroToken))
            {
                isHeroStartCell = true;
            }
            else if (Is(token, EnemyToken))
            {
                isEnemyStartCell = true;
                EnemyId = Number(token, EnemyToken);
            }
            else if (Is(token, GateToken))
            {
                GateId = Number(token, GateToken);
                IsFree = false;
            }
            else if (Is(token, KeyToken))
            {
                KeyId = Number(token, KeyToken);
            }
            else if (Is(token, LifeToken))
            {
                IsLife = true;
            }
            else if (Is(token, ExitToken))
            {
                IsExit = true;
            }
        }

        private static bool Is(string token, string kind)
        {
            return token.StartsWith(kind, StringComparison.OrdinalIgnoreCase);
        }

        private static int Number(string token, string kind)
        {
            int number;
            return int.TryParse(token.Substring(kind.Length), out number) ? number : 0;
        }
    }
}
