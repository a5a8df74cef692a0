/*
 * Runs the bird minigame's holes, balloons and sweets. Init connects this controller to the
 * BirdsController's level events and the SweetsController's sweet-landed event, and gives every
 * hole and bird their callbacks. Each hole then runs its own timer loop. At every step the hole
 * asks CanEventGo whether another bird or balloon is allowed, and if so it raises a bird or asks
 * SpawnBalloon for a balloon. A click on a bird sends a sweet to it; when the sweet lands,
 * OnSweetFlought scores it. Balloon and gift callbacks change the mistake count or add money, and
 * the tutorial flags and pointer are shared between the tutorial callbacks and the level-end
 * cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using Config.Minigames.Birds;
using DRARITEC.Audio;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Minigames
{
    public class EventController : SceneObject
    {
        /// <summary>
        /// The list order sets each hole's index, and Hole uses that index to read its own entry in
        /// the config's HolePauses.
        /// </summary>
        [SerializeField]
        private List<Hole>
                _holes = new List<Hole>();

        public const int HoleCount = 5;

        private BalloonsController _balloonsController;
        private SweetsController   _sweetsController;

        private BirdsController _controller;

        private TutorialPointer _tutorialPointer;

        private BirdsConfig _config;

        /// <summary>
        /// Only the first tutorial bird to appear is kept here. The flag stays set until
        /// ClearTutorial, so later birds that appear do not replace it.
        /// </summary>
        private Bird _tutorialBird;
        private bool _isTutorialBirdAppeared;
        private bool _canTick;

        private int _levelIndex;

        public int LevelIndex
        {
            get { return _levelIndex; }
        }

        public bool CanTick
        {
            get { return _canTick; }
        }

        /// <summary>
        /// Both sibling controllers are looked up among the children of this object's parent, so
        /// they must live under the same parent before Init runs. UpdateConfig must also run before
        /// the first level starts, because the holes' timers read the config.
        /// </summary>
        public void Init(BirdsController controller)
        {
            _controller = controller;
            _sweetsController = transform.parent.GetComponentInChildren<SweetsController>();
            _balloonsController = transform.parent.GetComponentInChildren<BalloonsController>();

            _controller.LevelStarted += OnLevelStarted;
            _controller.LevelEnded += OnLevelEnded;
            _sweetsController.SweetFlought += OnSweetFlought;

            int i = 0;
            foreach (var hole in _holes)
            {
                hole.Init(this, i++);
                hole.Bird.Init(OnBirdClicked, OnBirdMissed);
            }
        }

        public void UpdateConfig(BirdsConfig config)
        {
            _config = config;
            foreach (var hole in _holes)
            {
                hole.UpdateConfig(config);
                hole.Bird.UpdateAnimations(_config);
            }
        }

        /// <summary>
        /// The balloon parameters take their IsTutorial value from the controller, not from the
        /// isTutorial argument.
        /// </summary>
        public void SpawnBalloon(Hole hole, bool isTutorial = false)
        {
            if (hole == null)
            {
                return;
            }

            var param = new BalloonParams
                {
                        Config = _config,
                        LevelIndex = _levelIndex,
                        Hole = hole,
                        OnGiftFlightCompleted = OnGiftFlightCompleted,
                        OnFlightBegan = OnBalloonFlightBegan,
                        OnFlightCompleted = OnBalloonFlightCompleted,
                        OnLastHitStarted = OnBalloonLastHitStarted,
                        IsTutorial = _controller.IsTutorial
                };
            _balloonsController.Spawn(param);
        }

        /// <summary>
        /// Allows one more object only if the current count plus one stays within the level's step
        /// count. For example, with BirdStepCount 3, two locked birds give 3 &lt;= 3, so it is
        /// allowed, but three give 4 &gt; 3. In the tutorial only one bird at a time is allowed,
        /// and a step count of 0 means holes never start balloons.
        /// </summary>
        public bool CanEventGo(Hole.Event eventType)
        {
            int objCount = 0;
            int stepCount = 0;
            var isTutorial = _controller.IsTutorial;
            switch (eventType)
            {
                case Hole.Event.Bird:
                {
                    objCount = _holes.Count(x => !x.IsFree);
                    stepCount = isTutorial ? 1 : _config.Levels[_levelIndex].BirdStepCount;
                    break;
                }
                case Hole.Event.Balloon:
                {
                    objCount = _balloonsController.BalloonsCount;
                    stepCount = isTutorial ? 0 : _config.Levels[_levelIndex].BalloonStepCount;
                    break;
                }
            }

            return objCount + 1 <= stepCount;
        }

        /// <summary>
        /// Unlike PauseObjects, this also freezes every hole's step timers, so no new events start
        /// while the game is paused.
        /// </summary>
        public void PauseGame(bool isPaused)
        {
            PauseObjects(isPaused);

            foreach (var hole in _holes)
            {
                hole.PauseTimers(isPaused);
            }
        }

        private void InitTutorialBirds()
        {
            foreach (var hole in _holes)
            {
                hole.Bird.InitTutorial(OnTutorialBirdAppeared, OnTutorialBirdDisappeared);
            }
        }

        /// <summary>
        /// The first tutorial bird freezes the birds, balloons and sweets and puts the pointer on
        /// that bird. Hole timers keep running.
        /// </summary>
        private void OnTutorialBirdAppeared(Bird bird)
        {
            if (!_controller.IsTutorial)
            {
                return;
            }

            if (_isTutorialBirdAppeared)
            {
                return;
            }

            _tutorialBird = bird;
            _isTutorialBirdAppeared = true;

            PauseObjects(true);

            var pos = bird.transform.position;
            _tutorialPointer = SpawnTutorialPointer(pos);
        }

        /// <summary>
        /// First throws if no hole owns this bird. The hole that held the tutorial bird is the one
        /// that spawns the tutorial balloon.
        /// </summary>
        private void OnTutorialBirdDisappeared(Bird bird)
        {
            if (!_controller.IsTutorial)
            {
                return;
            }

            var newHole = _holes.First(x => x.Bird == bird);
            SpawnBalloon(newHole, true);
        }

        private void PauseObjects(bool isPaused)
        {
            foreach (var hole in _holes)
            {
                hole.Bird.Pause(isPaused);
            }

            _balloonsController.PauseBalloons(isPaused);
            _sweetsController.PauseSweets(isPaused);
        }

        /// <summary>
        /// The added Canvas with overrideSorting draws the pointer at
        /// BirdsController.TutorialPointerOrder, whatever the sorting of its parent.
        /// </summary>
        private TutorialPointer SpawnTutorialPointer(Vector3 pos)
        {
            var pointer = Instantiate(_controller.TutorialPointerPrefab, pos, Quaternion.identity, _controller.transform);
            var canvas = pointer.gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = BirdsController.TutorialPointerOrder;

            return pointer;
        }

        private void KillTimer()
        {
            foreach (var hole in _holes)
            {
                hole.KillTimer();
            }
        }

        private void KillDelayedStepTimer()
        {
            foreach (var hole in _holes)
            {
                hole.KillDelayedStepTimer();
            }
        }

        /// <summary>
        /// When the curtains were raised, this is a fresh start and the hole loops begin at once.
        /// Otherwise the level changed during play: timers that are already running are stretched
        /// to the current config's step time, and live balloons and sweets are updated in place, so
        /// UpdateConfig must have run first.
        /// </summary>
        private void OnLevelStarted(int levelIndex, bool wereCurtainsUp)
        {
            _canTick = true;
            _levelIndex = levelIndex;

            if (wereCurtainsUp)
            {
                var isTutorial = _controller.IsTutorial;
                if (isTutorial)
                {
                    InitTutorialBirds();
                }

                GameStep(isTutorial);
            }
            else
            {
                ResetTimer();
                _balloonsController.UpdateBalloons(_config);
                _sweetsController.UpdateSweets(_config);
            }
        }

        private void ResetTimer()
        {
            foreach (var hole in _holes)
            {
                hole.ResetTimer();
            }
        }

        /// <summary>
        /// Ticking stops on every level end, but holes, birds and balloons are only torn down once
        /// the curtains are down.
        /// </summary>
        private void OnLevelEnded(bool wereCurtainsDown)
        {
            _canTick = false;
            if (!wereCurtainsDown)
            {
                return;
            }

            KillTimer();
            KillDelayedStepTimer();

            if (_controller.IsTutorial)
            {
                ClearTutorial();
            }

            foreach (var hole in _holes)
            {
                hole.Clear();
                hole.Bird.SendInit();
                hole.Bird.SetIdleLoop(false);
            }

            _balloonsController.Clear();
        }

        private void ClearTutorial()
        {
            _tutorialBird = null;
            _isTutorialBirdAppeared = false;
            DestroyTutorialPointer();
        }

        /// <summary>
        /// Unpausing here undoes the PauseObjects(true) that came with spawning the pointer.
        /// </summary>
        private void DestroyTutorialPointer()
        {
            if (_tutorialPointer == null)
            {
                return;
            }
            Destroy(_tutorialPointer.gameObject);
            PauseObjects(false);
        }

        /// <summary>
        /// Outside the tutorial, the level's BirdScore is added. In the tutorial every bird is
        /// worth 1. Feeding the tutorial bird scores it and returns; feeding any other bird closes
        /// the tutorial as failed and still adds the point.
        /// </summary>
        private void OnSweetFlought(Bird bird)
        {
            if (_controller.IsTutorial)
            {
                DestroyTutorialPointer();
            }

            bird.SetIdleLoop(false);
            bird.SendEat();

            var birdScore = _config.Levels[_levelIndex].BirdScore;
            if (_controller.IsTutorial)
            {
                birdScore = 1;

                if (_tutorialBird != null && bird == _tutorialBird)
                {
                    _controller.AddScore(birdScore);
                    return;
                }
                FinishTutorialLevel(false);
            }

            _controller.AddScore(birdScore);
        }

        private void OnBirdClicked(Bird bird)
        {
            bird.SetIdleLoop(true);
            _sweetsController.SendSweet(bird);
        }

        private void OnBirdMissed(Bird bird)
        {
            _controller.DecreaseMistakes();
        }

        #region Game Step

        private void GameStep(bool isTutorial)
        {
            foreach (var hole in _holes)
            {
                hole.GameStep(isTutorial);
            }
        }

        #endregion Game Step

        #region Balloon Events

        /// <summary>
        /// In the tutorial, each balloon that starts flying gets a pointer and freezes the other
        /// objects until the pointer is removed.
        /// </summary>
        private void OnBalloonFlightBegan(Balloon balloon)
        {
            balloon.OnFlightBegan(balloon);

            if (_controller.IsTutorial)
            {
                _tutorialPointer = SpawnTutorialPointer(balloon.Position);
                PauseObjects(true);
            }
        }

        /// <summary>
        /// A bomb that finishes its flight counts as a miss, so it costs a mistake and shakes the
        /// screen before the balloon is destroyed.
        /// </summary>
        private void OnBalloonFlightCompleted(Balloon balloon)
        {
            if (balloon.BalloonType == BalloonType.Bomb)
            {
                _controller.DecreaseMistakes();
                _controller.Shake();
                balloon.PlayBomb();
            }

            _balloonsController.DestroyBalloon(balloon);
        }

        private void FinishTutorialLevel(bool isSuccessful)
        {
            if (_controller.IsTutorial)
            {
                ClearTutorial();
                _controller.CloseTutorial(isSuccessful);
            }
        }

        /// <summary>
        /// Reaching a balloon's last hit is what counts as tutorial success. Outside the tutorial,
        /// FinishTutorialLevel does nothing.
        /// </summary>
        private void OnBalloonLastHitStarted(Balloon balloon)
        {
            balloon.OnLastHitStarted(balloon);
            FinishTutorialLevel(true);
        }

        /// <summary>
        /// A green gift adds a mistake and a red gift pays its score at the gift's position. Other
        /// types are only destroyed.
        /// </summary>
        private void OnGiftFlightCompleted(Balloon balloon)
        {
            var gift = balloon.Gift;
            var balloonType = gift.BalloonType;

            switch (balloonType)
            {
                case (BalloonType.Green):
                {
                    _controller.IncreaseMistakes();
                    break;
                }
                case (BalloonType.Red):
                {
                    _controller.AddMoney(gift.Position, gift.Score);
                    break;
                }
            }

            _balloonsController.DestroyBalloon(balloon);
        }

        #endregion Balloon Events

        /// <summary>
        /// Removing the handlers keeps the controllers from calling back into a destroyed object.
        /// Sweets are unsubscribed only if Init found them.
        /// </summary>
        private void OnDestroy()
        {
            KillTimer();
            KillDelayedStepTimer();

            if (_controller != null)
            {
                _controller.LevelStarted -= OnLevelStarted;
                _controller.LevelEnded -= OnLevelEnded;
            }

            if (_sweetsController != null)
            {
                _sweetsController.SweetFlought -= OnSweetFlought;
            }
        }
    }
}
