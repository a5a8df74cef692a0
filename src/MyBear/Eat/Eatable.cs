/*
 * A food product that acts as an eatable, a reward and a purchasable item, with an
 * Inspector-edited name, price, sprite and id. Newtonsoft writes only Id, Potion, TutorItem and
 * StatEvent. The display and store members carry JsonIgnore, and the private backing fields have
 * no Json attribute.
 */
using Assets.Scripts.Store;
using MyBear.Enums;
using Rewards;
using MyBear.Stat;
using MyBear.Store;
using Newtonsoft.Json;
using System;using UnityEngine;

namespace MyBear.Eat
{
    [Serializable]
    public class Eatable : IEatable, IReward, IPurchaseable
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private int _price;

        [SerializeField]
        private Sprite _productSprite;

        [SerializeField]
        private string _id;

        [JsonIgnore]
        public Reward Reward;
        [SerializeField]
        [JsonIgnore]
        public bool IsStoreButton = false;

        [JsonIgnore]
        public Currencies ItemCurrency;

        public PotionEnum Potion;

        public bool TutorItem;

        [JsonIgnore]
        public Sprite Sprite
        {
            get
            {
                return _productSprite;
            }
            set
            {
                _productSprite = value;
            }
        }

        [JsonIgnore]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        [JsonIgnore]
        public int Price
        {
            get
            {
                // The stored price may be negative, but reads return its absolute value, so a
                // stored -50 reads as 50. The setter keeps the sign as given.
                return Mathf.Abs(_price);
            }
            set
            {
                _price = value;
            }
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        [SerializeField]
        private bool _isPlateSpriteEnabled = true;
        [JsonIgnore]
        public bool IsPlateSpriteEnabled
        {
            get { return _isPlateSpriteEnabled; }
            set { _isPlateSpriteEnabled = value; }
        }

        /// <summary>
        /// Returns the public Reward field itself, so writes to that field show here directly.
        /// </summary>
        public Reward GetRewardType()
        {
            return Reward;
        }

        public StatEvent StatEvent = new StatEvent();

        /// <summary>
        /// Currency is a second name for the ItemCurrency field.
        /// </summary>
        [JsonIgnore]
        public Currencies Currency
        {
            get { return ItemCurrency; }
            set { ItemCurrency = value; }
        }
    }
}
