/*
 * Runs one runner-minigame session. Start spawns the player character and an optional AI runner
 * under the moving-world root, wires up their events and a stretched input panel, then lets
 * LoadUserInput hold an intro before unpausing. While unpaused, FixedUpdate drives each step in a
 * fixed order: score and segment recycling, world movement, the player, then the AI. The isPause
 * flag is the shared gate, and every change to it goes through SetPause, which also broadcasts
 * IsPauseGame so the player agent mirrors it. Player events come back here as camera tweens, coin
 * rewards and game over.
 */
using System;
using System.Collections;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.UserInput;
using MyBear.Extension;
using MyBear.Runner;
using MyBear.Runner.Minigames;
using UnityEngine;

namespace MyBear.Runner
{
    public class RunnerController : MonoBehaviour
    {
        [SerializeField]
        private ControllerMovedObjects _controllerMovedObjects;

        [SerializeField]
        private ShakingObject _shaking;

        [SerializeField]
        private Transform _camera;
        [Header("Конечный позиция камеры")]
        [SerializeField]
        private Vector3 _positionCamera;
        [SerializeField]
        private Vector3 _rotationCamera;

        /// <summary>
        /// True while the camera is raised or about to be. It is set before the tween starts, so
        /// repeated hill notifications start only one move.
        /// </summary>
        private bool _isUpCamera;

        [SerializeField]
        private GameObject _gameInput;

        [SerializeField]
        private GameObject _char;

        [SerializeField]
        private GameObject _ai;

        [SerializeField]
        private DifficultyRunner _difficultyRunner;

        [SerializeField]
        private ParserRunner _parserRunner;

        [SerializeField]
        private UnityEngine.UI.Button _backButton;

        public event Action<bool> IsPauseGame;
        public event Action<float, float, float> ShakingCamera;

        [Header("Через какое время начнет бежать персонаж")]
        [SerializeField]
        private float _timeStarPause = 3;
        [Header("Время подъема камеры на второй этаж")]
        [SerializeField]
        private float _timeMoveCamera = 1f;//время подъема камеры
        [Header("Время задержки камеры перед подъемом на второй этаж")]
        [SerializeField]
        private float _timeDelayCamera = 1f;//небольшая задержка перед поднятием камеры
        [Header("Время передвижения камеры между дорожками")]
        [SerializeField]
        private float _timeDragCamera = 1f;

        /// <summary>
        /// Score units per point; UpdateGame divides the distance travelled by this value times 3.
        /// </summary>
        [SerializeField]
        private float _cellsForOneScore = 1f;

        [SerializeField]
        private Vector2 _sizeCell = new Vector2(3, 2); //width - high

        [Header("Цена монеты в очках")]
        [SerializeField]
        private int _CoinPrice = 10;

        private GameObject _charGO;
        private RunnerPlayerAgent _playerAgent;
        private GameObject _aiGO;
        private AIRunner _aiRunner;
        /// <summary>
        /// Base camera height, captured from _positionCamera.y; hill moves are offsets from it.
        /// </summary>
        private float _defaultPosYCamera;

        /// <summary>
        /// World-root x at the moment running starts; the score counts distance from here.
        /// </summary>
        private float _startPosition;
        private float _timeRun;
        private float _charPosY;
        private float _aiPosY;
        /// <summary>
        /// Starts true, so FixedUpdate does nothing until LoadUserInput unpauses.
        /// </summary>
        protected bool isPause = true;

        [SerializeField]
        private Sound _start = Sound.None;

        public Vector2 SizeCell { get { return _sizeCell; } }

        public event Action GameOverEv;
        public event Action<int> CoinCollected;

        public int Score { get; private set; }

        void Start()
        {
            // Pausing first means no FixedUpdate step runs against the objects created below.
            SetPause(true);

            _charGO = Instantiate(_char, _controllerMovedObjects.transform);
            _charGO.SetActive(true);

            _playerAgent = _charGO.GetComponent<RunnerPlayerAgent>();
            _playerAgent.GameOver += GameOver;
            _playerAgent.OnCoinCollision += OnCoinCollision;
            _playerAgent.OnHill += UpdateCameraPosition;
            _playerAgent.OnShakingCamera += OnShakingCamera;
            _playerAgent.OnDragCamera += OnDragCamera;

            // The AI runner is optional, and the parser feeds path updates to it only when one
            // exists.
            if(_ai)
            {
                _aiGO = Instantiate(_ai, _controllerMovedObjects.transform);
                _aiRunner = _aiGO.GetComponent<AIRunner>();

                _parserRunner.OnUpdatePathAi += _aiRunner.UpdatePath;
            }

            _defaultPosYCamera = _positionCamera.y;

            // As first sibling the input panel sits behind the other UI under the same parent.
            // Zero offsets make its rect coincide with its anchors.
            var inputGO = GameObject.Instantiate(_gameInput, this.transform.parent);
            inputGO.transform.SetAsFirstSibling();
            var rt = inputGO.GetComponent<RectTransform>();
            
            rt.offsetMin = new Vector2(0, 0);
            rt.offsetMax = new Vector2(0, 0);

            var input = inputGO.GetComponent<IGameUiInput>();
            input.OnDrag += _playerAgent.OnDrag;
            input.OnPressUp += _playerAgent.OnEndDrag;

            StartCoroutine(LoadUserInput());

            _parserRunner.LoadScene();
        }

        /// <summary>
        /// Lets the coin react on its own, then reports a fixed reward of _CoinPrice to listeners.
        /// </summary>
        private void OnCoinCollision(Coin coin)
        {
            coin.OnPlayerCollision();
            CoinCollected.SafeInvoke(_CoinPrice);
        }

        /// <summary>
        /// Holds the intro for _timeStarPause seconds, then records the start x, starts both
        /// runners, swings the camera into its running pose over 2 s and unpauses.
        /// </summary>
        private IEnumerator LoadUserInput()
        {            
            _start.Play(_charGO.transform);
            yield return new WaitForSeconds(_timeStarPause);            
            // Read after the delay, just before the world gets its speed, so the score starts from
            // this point.
            _startPosition = _controllerMovedObjects.transform.position.x;
            
            _playerAgent.SetStart();
            if(_aiRunner)
            {
                _aiRunner.SetStart();
            }
            _camera.DORotate(_rotationCamera, 2f);
            _camera.DOLocalMove(_positionCamera, 2f);
            _controllerMovedObjects.SetSpeed(_difficultyRunner.Speed);
            SetPause(false);

        }

        /// <summary>
        /// Unlike Done, this also raises GameOverEv before stopping the world and pausing.
        /// </summary>
        private void GameOver()
        {
            GameOverEv.SafeInvoke();
            _controllerMovedObjects.GameOver();
            SetPause(true);
        }

        private IEnumerator DelayDone(float time)
        {
            yield return new WaitForSeconds(time);
            Done();
        }

        public void Done()
        {
            _controllerMovedObjects.GameOver();
            SetPause(true);
        }

        void SetPause(bool pause)
        {
            isPause = pause;
            if (IsPauseGame != null)
            IsPauseGame(isPause);
        }

        void FixedUpdate()
        {
            // A paused session skips the whole step, including the world and both runners.
            if (isPause)
                return;

            // Score and segment recycling run before anything moves in this step.
            UpdateGame();
            _controllerMovedObjects.UpdateMovedObjects();
            _playerAgent.UpdateChar();
            if(_aiRunner)
            {
                _aiRunner.UpdateAI();
            }
        }

        private void UpdateGame()
        {
            // Example: with _cellsForOneScore 1, a character 30 units past _startPosition scores
            // 30 / (1 × 3) = 10.
            Score = (int)((_charGO.transform.position.x - _startPosition) / (_cellsForOneScore * 3));                                  

            // Once the character is 5 units past the first segment's position, that segment is
            // recycled.
            if (_charGO.transform.position.x > _parserRunner.GetPosSegment(0) + 5)
            {                
                _parserRunner.ReloadSegment();
            }

            if(_aiGO)
            {
                // The AI path is refreshed earlier, from 2 units before that same position.
                if (_aiGO.transform.position.x > _parserRunner.GetPosSegment(0) - 2)
                {                
                    _parserRunner.UpdatePathAi();
                }
            }
        }

        private void OnDragCamera(float pos)
        {
            _camera.DOLocalMoveZ(pos, _timeDragCamera);
        }

        /// <summary>
        /// Only state changes get through. A nonzero posY raises the camera when it is down, zero
        /// lowers it when it is up, and repeats are ignored.
        /// </summary>
        private void UpdateCameraPosition(float posY, float time)
        {
            if (_isUpCamera && posY != 0 || !_isUpCamera && posY == 0)
            {
                return;
            }
            _isUpCamera = !(posY == 0);
            StartCoroutine(DelayCamera(posY, time));
        }

        /// <summary>
        /// Waits _timeDelayCamera, then tweens the camera height to base plus posY; a time of 0
        /// means _timeMoveCamera.
        /// </summary>
        private IEnumerator DelayCamera(float posY, float time)
        {
            yield return new WaitForSeconds(_timeDelayCamera);
            time = (time == 0) ? _timeMoveCamera : time;
            _camera.DOLocalMoveY(_defaultPosYCamera + posY, time).OnComplete(() =>
            {
                _isUpCamera = !(posY == 0);
                // If the camera finished rising but the player is already back near the ground
                // (local y below 0.3), this schedules its own lowering with default timing.
                if(posY != 0 && _playerAgent.transform.localPosition.y < 0.3f)
                {
                    StartCoroutine(DelayCamera(0, 0));
                }
            });
        }

        /// <summary>
        /// The vertical and horizontal shakes pass the same values, with the last two arguments
        /// swapped.
        /// </summary>
        private void OnShakingCamera(bool isVertical)
        {
            if (isVertical)
            {
                _shaking.IsShakingCamera(0, 1, 0.1f);
            }
            else
            {
                _shaking.IsShakingCamera(0, 0.1f, 1);
            }
        }

        /// <summary>
        /// Rebuilds the track, the world and the AI path, unpauses, then puts the player back into
        /// its run animation.
        /// </summary>
        public void ResetGame()
        {
            _parserRunner.ReloadScene();
            _controllerMovedObjects.ResetGame();
            _parserRunner.ResetPathAi();

            _timeRun = 0;
            SetPause(false);
            _playerAgent.ResetGame();
        }

        /// <summary>
        /// Acts only while paused: it clears obstacles through the parser, restores the run
        /// animation and the difficulty speed, then unpauses.
        /// </summary>
        public void ResumeGame()
        {
            if (!isPause)
                return;

            _parserRunner.ClearObstacles();
            _playerAgent.SetRun();

            _controllerMovedObjects.SetSpeed(_difficultyRunner.Speed);

            SetPause(false);
        }
    }
}
