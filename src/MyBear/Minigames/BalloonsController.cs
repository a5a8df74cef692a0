/*
 * Spawns, tracks and removes the balloons of the birds minigame. Spawn stores the config and
 * level, picks a balloon type by level weights, and picks a prefab. It instantiates the prefab
 * under _balloonsPlace at the hole position, initialises it and records it. Init must supply the
 * BirdsController before a non-tutorial spawn, since the type choice reads its MistakesLeft.
 * Pause, update and clear calls are forwarded to every tracked balloon. Clear also destroys
 * everything under _balloonsPlace.
 */
using System.Collections.Generic;
using DRARITEC.Generic.Extensions;
using UnityEngine;

namespace MyBear.Minigames
{
    public class BalloonsController : MonoBehaviour
    {
        [SerializeField]
        private Transform _balloonsPlace;

        [SerializeField]
        private List<Balloon> _balloons;

        private BirdsController _controller;

        /// <summary>
        /// Balloons currently alive; BalloonsCount reports this list, not the children of
        /// _balloonsPlace.
        /// </summary>
        private readonly List<Balloon> _spawnedBalloons = new List<Balloon>();
        private global::Config.Minigames.Birds.BirdsConfig _config;
        private int _levelIndex;

        public int BalloonsCount
        {
            get
            {
                return _spawnedBalloons.Count;
            }
        }

        public void Init(BirdsController controller)
        {
            _controller = controller;
        }

        public void Spawn(BalloonParams parameters)
        {
            // Kept so SetBalloonWeights can read this level's weights during the type choice.
            _config = parameters.Config;
            _levelIndex = parameters.LevelIndex;

            // The type must be chosen before the prefab, because bombs use a fixed prefab.
            parameters.BalloonType = ChooseBalloonType(parameters.IsTutorial);
            var prefab = ChooseBalloonPrefab(parameters.BalloonType, parameters.IsTutorial);
            var balloon = Instantiate(prefab, _balloonsPlace, false);
            
            // The world position comes from the hole after parenting, since the prefab was
            // instantiated with worldPositionStays false.
            balloon.transform.position = parameters.Hole.Place;

            balloon.Init(parameters);
            _spawnedBalloons.Add(balloon);
        }

        public void PauseBalloons(bool isPaused)
        {
            foreach (var balloon in _spawnedBalloons)
            {
                if (balloon != null)
                {
                    balloon.Pause(isPaused);
                }
            }
        }

        public void UpdateBalloons(global::Config.Minigames.Birds.BirdsConfig config)
        {
            foreach (var spawnedBalloon in _spawnedBalloons)
            {
                spawnedBalloon.UpdateTimes(config);
            }
        }

        public void DestroyBalloon(Balloon balloon)
        {
            // A torn gift is moved to the balloon's parent, so destroying the balloon's object
            // would not remove it; it is destroyed separately.
            balloon.Gift.Destroy();
            _spawnedBalloons.Remove(balloon);
            Destroy(balloon.gameObject);
        }

        public void Clear()
        {
            foreach (var ballon in _spawnedBalloons)
            {
                if(ballon != null)
                    ballon.Clear();
            }
            
            _spawnedBalloons.Clear();
            // Destroying every child also removes gifts that were moved out of their balloons.
            foreach (Transform child in _balloonsPlace)
            {
                Destroy(child.gameObject);
            }
        }

        private Balloon ChooseBalloonPrefab(BalloonType balloonType, bool isTutorial)
        {
            // Bombs and all tutorial balloons use the first prefab; other types use a random one
            // from the list.
            if (balloonType == BalloonType.Bomb || isTutorial)
            {
                return _balloons[0];
            }
            
            return _balloons.RandomElement();
        }

        private BalloonType ChooseBalloonType(bool isTutorial)
        {
            if (isTutorial)
            {
                return BalloonType.Red;
            }
            
            var availableBalloonTypes = new List<BalloonType>
            {
                BalloonType.Red,
                BalloonType.Bomb,
            };

            // Green is offered only after at least one mistake, when MistakesLeft is below the
            // maximum, and only while no green balloon is alive, so at most one exists at a time.
            var needCheckMistakeLeft = _controller.MistakesLeft < BirdsController.MaxMistakesCount;
            var noGreenBalloon = !_spawnedBalloons.Exists(x => x.BalloonType == BalloonType.Green);
            if (needCheckMistakeLeft && noGreenBalloon)
            {
                availableBalloonTypes.Add(BalloonType.Green);
            }

            // The choice is weighted by SetBalloonWeights, using the current level's weights.
            return availableBalloonTypes.RandomElement(SetBalloonWeights);
        }

        private int SetBalloonWeights(BalloonType type)
        {
            // Uses the level index stored by Spawn, which must be a valid index into the config's
            // Levels.
            var settings = _config.Levels[_levelIndex];

            switch (type)
            {
                case BalloonType.Bomb:
                    return settings.BombBalloonWeight;
                case BalloonType.Green:
                    return settings.GreenBalloonWeight;
                case BalloonType.Red:
                    return settings.RedBalloonWeight;
                default:
                    // Types with no configured weight get weight 1.
                    return 1;
            }
        }
    }
}
