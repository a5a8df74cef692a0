/*
 * Experience parameter: the value grows with positive deltas boosted by a percentage bonus, and it
 * stops changing at the last level. It also keeps a first-in queue of reward levels, stored in
 * JSON, and publishes the total bonus whenever it grows.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;

namespace MyBear.Character
{
    
    [ConfigParametr]
    public class Experience : Parametr
    {
        
        
        public float Bonus;
        public int Level;
        public bool IsLastLevel;
        public bool IncreasedAge;
        public int Age;
        public ISubject<float> BonuSubject;
        
        /// <summary>
        /// JsonProperty makes the private list serialize, so pending rewards survive a save.
        /// </summary>
        [JsonProperty]
        private readonly List<int> _rewardLevels = new List<int>();

        public Experience()
        {
            Level = 1;
            Value = 0;
            Age = 1;
            BonuSubject = new Subject<float>();
        }
        
        [JsonIgnore]
        public int RewardCount => _rewardLevels.Count;
        
        public void RemoveRewardAtPos(int index)
        {
            _rewardLevels.RemoveAt(index);
        }

        public void RewardAdd(int lvl)
        {
            _rewardLevels.Add(lvl);
        }
        
        /// <summary>
        /// Returns the oldest queued reward; an empty queue throws.
        /// </summary>
        public int CurrentReward()
        {
            return _rewardLevels[0];
        }

        /// <summary>
        /// Only gains get the bonus: with Bonus 20, delta 10 adds 12, and delta -10 subtracts 10.
        /// </summary>
        protected override void OnNext(float delta)
        {
            if (!IsLastLevel)
            {
                Value += delta > 0 ? delta + Bonus / 100f * delta : delta;
            }
        }
        
        
        /// <summary>
        /// Bonuses add up; BonuSubject receives the new total, not the increment.
        /// </summary>
        public void AddBonus(float bonus)
        {
            Bonus += bonus;
            BonuSubject.OnNext(Bonus);
        }

        
    }
}
