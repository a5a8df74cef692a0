/*
 * One thing a chest can hold, with its picture; Prize marks the one the chest gives.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Config.MyBearConfig.Chest
{
    [Serializable]
    public abstract class ChestItem
    {
        [SerializeField] private bool _prize;
        [SerializeField] private Sprite _sprite;

        public bool Prize
        {
            get { return _prize; }
            set { _prize = value; }
        }

        [JsonIgnore]
        public Sprite Sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }
    }
}
