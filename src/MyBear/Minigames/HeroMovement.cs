/*
 * Moves the hero one cell at a time through the labyrinth's CellInfo grid in response to the
 * joystick vector. Update picks the dominant joystick axis and calls a directional move. That move
 * asks TryChangeData whether the target cell is in bounds and free, updates the grid's hero flag
 * and the index and local positions, then tweens the transform while _isBusy blocks further input.
 * Entering a cell can use up a key, which opens its matching gate, or pick up a life. A blocked
 * gate shows a hint bubble. EnemyFighting costs HP, returns the hero to its spawn cell and starts
 * a timed immortality window. Init must run before movement, because it sets the bounds and spawn
 * point.
 */
using System;
using System.Collections;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.DormeNo;
using MyBear;
using MyBear.Extension;
using UnityDI.SceneObjectBinding;
using UnityEngine;


namespace MyBear.Minigames
{
    public class HeroMovement : SceneObject
    {
        [UnityDI.Dependency]
        public ILabyrinthControl LabyrinthControl { get; set; }

        [SerializeField] private Sound _exitLevel = Sound.None;
        [SerializeField] private Sound _helpTip = Sound.None;
        [SerializeField] private Sound _pickUp = Sound.None;
        [SerializeField] private Sound _healthBreak = Sound.None;
        [SerializeField] private Sound _healthRestore = Sound.None;

        /// <summary>
        /// Joystick input captured in Update; the sign of its dominant component picks the
        /// direction.
        /// </summary>
        private Vector2 _movementVector;
        [SerializeField] private GameObject _bubble;
        
        public bool InRespawn = false;
        /// <summary>
        /// True while a move tween runs; the tween's OnComplete clears it, so each tween moves the
        /// hero exactly one cell.
        /// </summary>
        private bool _isBusy;

        /// <summary>
        /// Grid indices: X is the first array dimension and Y the second. The start pair is what
        /// ResetOnStart restores.
        /// </summary>
        private int _startArrayPosX;
        private int _startArrayPosY;
        private int _arrayPosX;
        private int _arrayPosY;

        /// <summary>
        /// Local positions, shifted by Labyrinth.StepRow or StepColumn on each move so they stay in
        /// step with the grid indices.
        /// </summary>
        private float _startPosX;
        private float _startPosY;
        private float _currentPosX;
        private float _currentPosY;

        private bool _upLife;
        /// <summary>
        /// Largest valid indices, set in Init and used for the bounds check in TryChangeData.
        /// </summary>
        private int _maxX;
        private int _maxY;

        private Animator _animator;
        /// <summary>
        /// Halts input when the labyrinth completes, during a reset and after an exit is reached.
        /// </summary>
        private bool _isStopped = false;

        private bool _isDragging;
        private Vector2 _startDragPosition;
        private Vector2 _currentDragPosition;

        public event Action OnHeroDie;

        [UnityDI.Dependency]
        public Labyrinth Labyrinth { get; set; }

        [UnityDI.Dependency]
        public UI.ConfigProviderProxy ConfigProviderProxy { get; set; }
        
        [UnityDI.Dependency]
        public LabyrinthController LabyrinthController { get; set; }

        public override void Awake()
        {
            base.Awake();
            Labyrinth.Completed += LabyrinthOnCompleted;
            _animator = GetComponent<Animator>();
        }

        private void LabyrinthOnCompleted()
        {
            // Unsubscribes on the first completion, so the handler runs once per subscription.
            Labyrinth.Completed -= LabyrinthOnCompleted;
            _isStopped = true;
        }

        /// <summary>
        /// Records the starting cell and the current local position as the spawn point, then flags
        /// that cell as holding the hero. The transform must already sit on that cell, because the
        /// position read here becomes the reset target. Example: a 5x7 grid gives _maxX 4 and _maxY
        /// 6.
        /// </summary>
        public void Init(int posX, int posY)
        {
            _startArrayPosX = posX;
            _startArrayPosY = posY;
            _arrayPosX = posX;
            _arrayPosY = posY;
            _startPosX = transform.localPosition.x;
            _startPosY = transform.localPosition.y;
            _currentPosX = _startPosX;
            _currentPosY = _startPosY;
            _isBusy = false;
            _maxX = Labyrinth.LabLevelData.GetLength(0) - 1;
            _maxY = Labyrinth.LabLevelData.GetLength(1) - 1;
            Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = true;
        }

        private Tweener _tweener;
        /// <summary>
        /// Coroutine that freezes input, kills the running move tween and waits one second before
        /// snapping the hero back to spawn. The current cell's flag is cleared before Init sets the
        /// start cell's flag, so only one cell stays flagged.
        /// </summary>
        public IEnumerator ResetOnStart()
        {
            _isStopped = true;
            _tweener.Kill();
            yield return new WaitForSeconds(1f);

            gameObject.transform.localPosition = new Vector3(_startPosX, _startPosY);
            Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = false;
            Init(_startArrayPosX, _startArrayPosY);

            // Clears the fight state that EnemyFighting set, before input resumes.
            _animator.SetBool("fight", false);
            _isStopped = false;
        }

        /// <summary>
        /// A component with a magnitude of 0.1 or less on the chosen axis produces no move.
        /// </summary>
        private void MoveHorizontal(bool tryAnotherDirectionOnFail = true)
        {
            if (_movementVector.x > .1f)
            {
                MoveRight();
            } else if (_movementVector.x < -.1f)  {
                MoveLeft();
            }
        }

        private void MoveVertical(bool tryAnotherDirectionOnFail = true)
        {
            if (_movementVector.y > .1f)
            {
                MoveUp();
            } else if (_movementVector.y < -.1f)  {
                MoveDown();
            }
        }

        public void Update()
        {
            if (_isStopped || _isBusy)
            {
                return;
            }
            _movementVector = LabyrinthControl.JoystickVector;

            // Squared length under 0.2, a length under about 0.45, counts as no input.
            if (_movementVector.sqrMagnitude < .2f)
            {
                return;
            }

            // Example: (0.3, 0.6) passes the threshold with 0.45, and because |0.6| > |0.3| it
            // moves vertically. Equal components go horizontal.
            var verticalDot = Vector3.Dot(_movementVector, Vector3.up);
            var horizontalDot = Vector3.Dot(_movementVector, Vector3.right);
            if (Mathf.Abs(verticalDot) > Mathf.Abs(horizontalDot))
            {
                MoveVertical();
            } else {
                MoveHorizontal();
            }
        }

        /// <summary>
        /// Tweens to the target over 0.4 s with a sine ease. The grid indices are updated before
        /// this call, so the exit check in OnComplete tests the destination cell.
        /// </summary>
        private void MoveHero(float x, float y)
        {
            _isBusy = true;

            _tweener = transform.DOLocalMove(new Vector3(x, y, 0), 0.4f).SetEase(Ease.InOutSine).OnComplete(() => {
                _isBusy = false;

                if (Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].IsExit)
                {
                    StartCoroutine(LevelDone());
                }

                return;
            });

        }

        /// <summary>
        /// Plays the disappear animation and the exit sound, stops input, and after one second lets
        /// Labyrinth advance the level.
        /// </summary>
        private IEnumerator LevelDone()
        {
            _animator.SetBool("desapear", true);
            _exitLevel.Play();
            _isStopped = true;
            yield return new WaitForSeconds(1f);
            Labyrinth.LevelDone();

        }

        /// <summary>
        /// Returns whether the move happened. The hero flag passes from the old cell to the new one
        /// before the tween starts.
        /// </summary>
        private bool MoveRight()
        {
            if (TryChangeData(_arrayPosX, _arrayPosY, _arrayPosX + 1, _arrayPosY))
            {
                Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = false;
                _currentPosX += Labyrinth.StepRow;
                _arrayPosX += 1;
                Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = true;
                MoveHero(_currentPosX, _currentPosY);


                return true;
            }

            return false;
        }

        private bool MoveLeft()
        {
            if (TryChangeData(_arrayPosX, _arrayPosY, _arrayPosX - 1, _arrayPosY))
            {
                Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = false;
                _currentPosX -= Labyrinth.StepRow;
                _arrayPosX -= 1;
                Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = true;

                
                MoveHero(_currentPosX, _currentPosY);

                
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// The second index grows as the hero goes down the screen, so local Y decreases by
        /// StepColumn.
        /// </summary>
        private bool MoveDown()
        {
            if (TryChangeData(_arrayPosX,_arrayPosY,_arrayPosX, _arrayPosY + 1 ))
            {
                Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = false;
                _currentPosY -= Labyrinth.StepColumn;
                _arrayPosY += 1;
                Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = true;

                MoveHero(_currentPosX, _currentPosY);


                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of MoveDown: the second index shrinks and local Y grows.
        /// </summary>
        private bool MoveUp()
        {
            if (TryChangeData(_arrayPosX, _arrayPosY, _arrayPosX, _arrayPosY - 1))
            {
                Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = false;
                _currentPosY += Labyrinth.StepColumn;
                _arrayPosY -= 1;
                Labyrinth.LabLevelData[_arrayPosX, _arrayPosY].isHeroCurrentCell = true;

                MoveHero(_currentPosX, _currentPosY);

                
                return true;
            }


            return false;
        }

        /// <summary>
        /// Checks every move. Out-of-bounds and blocked targets return false. A free target first
        /// triggers the key and life pickups, then resets the head-rotation animation and hides the
        /// hint bubble along with every key icon in it.
        /// </summary>
        private bool TryChangeData(int prevx, int prevy, int x, int y)
        {
            if (x >= 0 && x <= _maxX && y >= 0 && y <= _maxY)
            {
                if (Labyrinth.LabLevelData[x, y].IsFree)
                {
                    TryOpenDoor(x, y);
                    TryCheckLife(x, y);
                    _animator.SetBool("headrotation", false);
                    for (int i = 0; i < _bubble.transform.childCount; i++)
                    {
                        _bubble.transform.GetChild(i).gameObject.SetActive(false);
                    }

                    _bubble.SetActive(false);


                    return true;
                }

                // A blocked cell with a gate id above zero shows which key it needs.
                if (Labyrinth.LabLevelData[x, y].GateId > 0)
                {
                    LockDoorAnimation(Labyrinth.LabLevelData[x, y]);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds one HP, clears the cell's flag so it cannot be collected twice, starts the pickup
        /// object's destroy effect if it has a Life component, and awards a coin.
        /// </summary>
        private void TryCheckLife(int x, int y)
        {
            if (Labyrinth.LabLevelData[x, y].IsLife)
            {
                Labyrinth.ChangeHp(1);
                _healthRestore.Play();
                
                Labyrinth.LabLevelData[x, y].IsLife = false;

                var life = Labyrinth.LabLevelData[x, y].CurrentObj.GetComponent<Life>();

                if (life)
                {
                    life.StartDestroy();
                }
                
                LabyrinthController.AddCoinMoney(1);
            }
        }

        /// <summary>
        /// Ignored while stopped, which also covers the one-second reset after a previous hit.
        /// Otherwise it removes one HP (Labyrinth zeroes the damage while immortal), costs a
        /// mistake, and starts the reset and the immortality timer side by side.
        /// </summary>
        public void EnemyFighting()
        {
            if (_isStopped)
            {
                return;
            }

            Labyrinth.ChangeHp(-1);
            _animator.SetBool("fight", true);
            _healthBreak.Play();
            
            LabyrinthController.DecreaseMistakes();
            
            StartCoroutine(ResetOnStart());
            StartCoroutine(EnablePlayerImmortality());
        }
        
        /// <summary>
        /// Waits in realtime seconds, so Time.timeScale does not stretch or shrink the window.
        /// </summary>
        private IEnumerator EnablePlayerImmortality()
        {
            Labyrinth.IsPlayerImmortal = true;
            yield return new WaitForSecondsRealtime(Labyrinth.PlayerImmortalityTime);
            Labyrinth.IsPlayerImmortal = false;
        }

        /// <summary>
        /// Turns the head and plays the gate's lock animation if the gate object has one. The hint
        /// sound plays only when the bubble was hidden. Bubble children are zero-based, so gate 1
        /// shows child 0 and gate 3 shows child 2.
        /// </summary>
        private void LockDoorAnimation(CellInfo cell)
        {
            int numberDoor = cell.GateId;
            _animator.SetBool("headrotation", true);
            var doorGo = cell.CurrentObj;
            var gateScript = doorGo.GetComponent<Gate>();
            if (gateScript != null)
            {
                gateScript.PlayLock();
            }

            if (!_bubble.activeInHierarchy)
            {
                _helpTip.Play();
            }
            _bubble.SetActive(true);
            
            GameObject bubbleKey = null;
            if (numberDoor - 1 >= 0)
            {
                bubbleKey = _bubble.transform.GetChild(numberDoor - 1).gameObject;
            }
            if(bubbleKey != null)
            {
                bubbleKey.SetActive(true);
            }
        }

        

        /// <summary>
        /// When the entered cell holds a key, the grid is scanned for the first cell whose GateId
        /// equals the KeyId. That gate is cleared and marked free, the key id is zeroed and the key
        /// effect starts. Only the first match opens, and exceptions during the scan are logged
        /// rather than thrown.
        /// </summary>
        private void TryOpenDoor(int x, int y)
        {
            if (Labyrinth.LabLevelData[x, y].KeyId > 0)
            {
                try
                {
                    GameObject keyObj = Labyrinth.LabLevelData[x, y].CurrentObj;
                    GameObject gateObj = null;
                    int xLength = Labyrinth.LabLevelData.GetLength(0);
                    // Total length divided by the first dimension gives the second one; for
                    // example, 35 cells / 5 = 7.
                    int yLength = Labyrinth.LabLevelData.Length / xLength;
                    for (int i = 0; i < yLength; i++)
                    {
                        for (int j = 0; j < xLength; j++)
                        {
                            if (Labyrinth.LabLevelData[j, i].GateId == Labyrinth.LabLevelData[x, y].KeyId)
                            {
                                gateObj = Labyrinth.LabLevelData[j, i].CurrentObj;
                                Labyrinth.LabLevelData[j, i].GateId = 0;
                                Labyrinth.LabLevelData[x, y].KeyId = 0;
                                Labyrinth.LabLevelData[j, i].IsFree = true;
                                if (keyObj != null && gateObj != null)
                                {
                                    StartDestroyObjects(keyObj, gateObj);
                                }
                                return;
                            }
                        }
                    }
                }
                catch(Exception)
                {
                    Debug.LogError("incorrect format key/gate");
                }


            }
        }

        /// <summary>
        /// Hands the gate to the key's effect, which flies the key onto the gate and later destroys
        /// both, then plays the pickup sound.
        /// </summary>
        private void StartDestroyObjects(GameObject keyObj, GameObject gateObj)
        {
            var key = keyObj.GetComponent<Key>();
            key.StartKeyEffect(gateObj);
            _pickUp.Play();
            

        }
    }
}
