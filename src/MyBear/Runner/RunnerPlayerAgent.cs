/*
 * Controls the runner's character. The controller calls UpdateChar on each unpaused physics step,
 * swipe input arrives through OnDrag and OnEndDrag, and contacts reported by a child CollisionChar
 * arrive in CollisionEnter and CollisionExit. Jumps and falls follow the jump curve over time,
 * hills lift the character through a vertical velocity, and lane changes tween world z within plus
 * and minus one lane width. The update and the collision handlers share the ground-contact count,
 * the jump start height and the jump time, which together decide whether the character lands,
 * keeps falling or starts to fall. Results go out as events for coins, camera moves and shakes,
 * and game over.
 */
using UnityEngine;
using MyBear.Minigames;
using System;
using DG.Tweening;
using DRARITEC.Audio;
using MyBear.Runner.Minigames;

namespace MyBear.Runner
{
    /// <summary>
    /// Pairs a gesture flag, OnState, which clears when the finger lifts, with OnStateAnim, which
    /// clears when the action itself ends. A new move of that kind needs both to be false, so one
    /// swipe triggers at most one such move.
    /// </summary>
    struct StateAnimChar
    {
        public bool OnState;
        public bool OnStateAnim;

        public void SetAllState(bool isAllState)
        {
            OnState = OnStateAnim = isAllState;
        }
    }

    public class RunnerPlayerAgent : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody _rb;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private StorableAnimationCurve _jumpCurve;

        public event Action GameOver;
        public event Action<Coin> OnCoinCollision;
        public event Action<float, float> OnHill;
        public event Action<float> OnDragCamera;
        public event Action<bool> OnShakingCamera;
        /// <summary>
        /// One-shot event: CalculatePositionY subscribes when a hill is entered and unsubscribes
        /// itself on its first call.
        /// </summary>
        private event Action<float> JumpOnHill;

        [Header("Позиция по умолчанию при беге относительно камеры")]
        [SerializeField]
        private float _defaultLocalPos;

        /// <summary>
        /// Target lane z for the character; each lane change or side hit shifts it by one lane
        /// width.
        /// </summary>
        protected float _posZ;
        /// <summary>
        /// Camera z target, moved half a lane width per lane change.
        /// </summary>
        private float _posCameraZ;
        private float _widthTrack;
        /// <summary>
        /// Base height that the jump curve value is added to. It equals _startPosition.y except
        /// when a jump starts above it, such as on a hill.
        /// </summary>
        private float _jumpStartHeight;
        /// <summary>
        /// Seconds into the jump curve. The landing and fall logic also moves it, to enter the
        /// curve at its falling part.
        /// </summary>
        private float _jumpTime;
        /// <summary>
        /// Set by a side hit and cleared on any collision exit; it blocks further contact handling
        /// in between.
        /// </summary>
        private bool _isSideColision;

        public AnimationCurve JumpCurve { get { return _jumpCurve.Curve; } }

        private StateAnimChar _isJump;
        private StateAnimChar _isFall;
        private StateAnimChar _isLeft;
        private StateAnimChar _isRight;
        private StateAnimChar _isHill;

        private RunnerController _runnerController;
        private BonusController _bonusController;

        /// <summary>
        /// The last two distinct colliders touched; a contact with either of them is treated as a
        /// repeat.
        /// </summary>
        private Collider _beforeCollider;
        private Collider _currentCollider;
        /// <summary>
        /// Hill length (x) and target top height (y), both taken from the hill collider's bounds.
        /// </summary>
        private Vector2 _sizeHill;

        /// <summary>
        /// Number of ground contacts currently held; zero while airborne.
        /// </summary>
        private int _countBottomCollision;

        private const string HillTag = "Hill";
        private const string SmallWallTag = "SmallWall";
        private const string BigWallTag = "BigWall";

        public void Awake()
        {
            _runnerController = FindObjectOfType<RunnerController>();
            _bonusController = FindObjectOfType<BonusController>();
            // Lane width comes from the second component of the controller's SizeCell.
            _widthTrack = _runnerController.SizeCell.y;
            // Mirrors the controller's pause state, so input and ground counting stop while
            // paused.
            _runnerController.IsPauseGame += PauseGame;
            _jumpStartHeight = _startPosition.y;
        }

        [Header("Стартовая позиция относительно камеры")]
        [SerializeField]
        private Vector3 _startPosition;
        [Header("Стартовый угол относительно камеры")]
        [SerializeField]
        private Vector3 _startRotation;
        [SerializeField]
        private ParticleSystem _particle;
        [SerializeField]
        private float _speedAnimChar = 1;
        [Header("Максимальная возможная разница между реальной позиции и дефалтовой")]
        [SerializeField]
        private float _maxDelta = 1;
        [Header("Время за которое персонаж становится на место по умолчанию")]
        [SerializeField]
        private float _time = 1;
        private bool _isStayDefaultPos = true;
        [Header("Дельта свайпа до возникновения прыжка/перемещения на дорожку")]
        [SerializeField]
        private int _deltaDrag = 1;
        [SerializeField]
        private Sound _run = Sound.None;
        [SerializeField]
        private Sound _turn = Sound.None;
        [SerializeField]
        private Sound _jump = Sound.None;
        [SerializeField]
        private Sound _getMoney = Sound.None;
        [SerializeField]
        private Sound _gameOver = Sound.None;
        private bool _isPause = true;
        
        /// <summary>
        /// Subscribes to the child collision relay and places the character at its start pose
        /// relative to its parent. The lane and camera targets both start from the z that results.
        /// </summary>
        void Start()
        {
            var coll = GetComponentInChildren<CollisionChar>();
            coll.OnCollisionEnter += CollisionEnter;
            coll.OnCollisionExit += CollisionExit;
            transform.localPosition = _startPosition;
            transform.localEulerAngles = _startRotation;
            _posCameraZ = _posZ = transform.position.z;
        }

        /// <summary>
        /// Takes the current z as the lane target and restarts the run animation from a clean
        /// state.
        /// </summary>
        public void ResetGame()
        {
            _posZ = transform.position.z;
            ClearAllAnim();
            SetAnim(TypeAnim.IsRun, true);
        }

        private void PauseGame(bool isPause)
        {
            _isPause = isPause;
        }

        /// <summary>
        /// World speed, read from the parent's Rigidbody; hill timing divides by it.
        /// </summary>
        public float SpeedX
        {
            get
            {
                return transform.parent.GetComponent<Rigidbody>().velocity.x;
            }
        }

        /// <summary>
        /// When local x drifts more than _maxDelta from _defaultLocalPos, this tweens it back over
        /// _time. The flag stays false during the tween, so only one return tween runs at a time.
        /// </summary>
        private void UpdatePosition()
        {
            if (_isStayDefaultPos)
            {
                if (Mathf.Abs(_defaultLocalPos - transform.localPosition.x) > _maxDelta)
                {                    
                    _isStayDefaultPos = false;
                    transform.DOLocalMoveX(_defaultLocalPos, _time).OnComplete(() =>
                    { _isStayDefaultPos = true; });
                }
            }
        }

        /// <summary>
        /// Computes a vertical speed in height and applies it to the Rigidbody at the end, with x
        /// and z velocity held at zero.
        /// </summary>
        public void UpdateChar()
        {
            UpdatePosition();
            float height = _rb.velocity.y;

            // The jump curve needs at least two keys. Before the second-to-last key's time is the
            // rising part, up to the last key is the falling part, and past it the character
            // lands.
            if (_isJump.OnStateAnim || _isFall.OnStateAnim)
            {
                _jumpTime += Time.fixedDeltaTime;
                var deltaHeight = JumpCurve.Evaluate(_jumpTime);

                if (_jumpTime < JumpCurve.keys[JumpCurve.keys.Length - 2].time)
                {
                    transform.position = new Vector3(transform.position.x, deltaHeight + _jumpStartHeight, transform.position.z);
                }
                else if (_jumpTime < JumpCurve.keys[JumpCurve.keys.Length - 1].time)
                {
                    // Switches from the jump animation to the fall animation once, on the first
                    // step of the falling part.
                    if (_isJump.OnStateAnim)
                    {
                        _isJump.OnStateAnim = false;
                        _isFall.SetAllState(true);
                        SetAnim(TypeAnim.IsJump, false);
                        SetAnim(TypeAnim.IsFall, true);
                    }
                    transform.position = new Vector3(transform.position.x, deltaHeight + _jumpStartHeight, transform.position.z);
                }
                else
                {
                    // Past the curve's end with no ground contact and a start height above base,
                    // as after jumping from a hill top. The camera is lowered, the height becomes
                    // absolute, and the jump resumes from base height. The search starts 0.15 s
                    // after the second-to-last key and stops where the curve value is at least 0.2
                    // below the current height, or at the last key. Example: at height 2.0 it
                    // stops at the first time where the curve is 1.8 or lower.
                    if (_countBottomCollision == 0 && _jumpStartHeight != _startPosition.y)
                    {
                        if (OnHill != null)
                            OnHill(0, 0);
                        deltaHeight += _jumpStartHeight;
                        _jumpStartHeight = _startPosition.y;
                        _jumpTime = JumpCurve.keys[JumpCurve.keys.Length - 2].time + 0.15f;
                        var deltaHeight2 = JumpCurve.Evaluate(_jumpTime);
                        while (deltaHeight < (deltaHeight2 + 0.2f) && _jumpTime < JumpCurve.keys[JumpCurve.keys.Length - 1].time)
                        {
                            _jumpTime += Time.fixedDeltaTime;
                            deltaHeight2 = JumpCurve.Evaluate(_jumpTime);
                        }
                        // Returns without writing the position, so the character stays where it is
                        // this step.
                        return;
                    }
                    // Landing: snaps to the start height, clears the fall and resumes running with
                    // no vertical speed.
                    transform.position = new Vector3(transform.position.x, _jumpStartHeight, transform.position.z);
                    _isFall.SetAllState(false);
                    SetAnim(TypeAnim.IsFall, false);
                    SetAnim(TypeAnim.IsRun, true);
                    height = 0;
                }
            }

            // Example: a hill 6 long and 2 high at SpeedX 12 takes 0.5 s, so the character rises
            // at 4 per second. OnHill is raised on every climbing step, and the controller ignores
            // the repeats.
            if (_isHill.OnState)
            {
                if (transform.position.y < _sizeHill.y)
                {
                    var time = _sizeHill.x / SpeedX;
                    height = _sizeHill.y / time;
                    if (OnHill != null)
                        OnHill(_sizeHill.y, time);
                    // Fires only on the first climbing step, because the handler unsubscribes
                    // itself.
                    if (JumpOnHill != null)
                        JumpOnHill(height);                    
                }
                else
                {
                    // At the top, climbing stops and the hill state clears.
                    height = 0;
                    _isHill.OnState = false;
                }
            }

            // The start height acts as a floor that the character never stays below after this
            // step.
            if (transform.position.y < _startPosition.y)
            {
                transform.position = new Vector3(transform.position.x, _startPosition.y, transform.position.z);
            }

            var vel = new Vector3(0, height, 0);
            if (_rb.velocity != vel) _rb.velocity = vel;
        }

        /// <summary>
        /// Example with _deltaDrag 1: delta (1, 5) gives 5 - 1 = 4 &gt; 1, which is a jump, and
        /// delta (5, 1) gives 4 &gt; 1, which is a lane change. With a non-negative threshold the
        /// two tests exclude each other.
        /// </summary>
        public void OnDrag(Vector2 delta, Vector2 position)
        {
            if (_isPause)
                return;

            if (delta.y > 0 && delta.y - Mathf.Abs(delta.x) > _deltaDrag && !_isJump.OnState && !_isJump.OnStateAnim && !_isFall.OnState && !_isFall.OnStateAnim)
            {
                // Forgets the remembered colliders, so the landing contact counts as new ground.
                _currentCollider = _beforeCollider = null;
                _jumpTime = 0;
                ClearAllAnim();
                _isJump.SetAllState(true);
                // Starts from the current height, so a jump from a hill top is added to the hill's
                // height.
                _jumpStartHeight = transform.position.y;                
                _jump.Play(transform);
                SetAnim(TypeAnim.IsJump, true);                
            }

            if (Mathf.Abs(delta.x) - Mathf.Abs(delta.y) > _deltaDrag)
            {
                // Negative x moves toward +z, and only while below the +width bound. The character
                // moves one width and the camera half a width; for example, width 2 moves them 2
                // and 1.
                if (delta.x < 0 && _posZ < _widthTrack)
                {
                    if (!_isLeft.OnState && !_isLeft.OnStateAnim)
                    {
                        ClearAllAnim();
                        _isLeft.SetAllState(true);
                        _posCameraZ += _widthTrack / 2;
                        if (OnDragCamera != null)
                            OnDragCamera(_posCameraZ);
                        _posZ += _widthTrack;

                        // On arrival the direction flag clears and the animation that matches the
                        // vertical state is restored.
                        transform.DOMoveZ(_posZ, _speedAnimChar).OnComplete(() =>
                        {
                            _isLeft.OnStateAnim = false;
                            SetAnimAfterSwipe(TypeAnim.IsLeft, _isLeft.OnStateAnim);
                        });

                        _turn.Play(transform);
                        SetAnim(TypeAnim.IsLeft, _isLeft.OnStateAnim);
                    }
                }
                else if (delta.x > 0 && _posZ > -_widthTrack)
                {
                    if (!_isRight.OnState && !_isRight.OnStateAnim)
                    {
                        ClearAllAnim();
                        _isRight.SetAllState(true);
                        _posCameraZ -= _widthTrack / 2;
                        if (OnDragCamera != null)
                            OnDragCamera(_posCameraZ);
                        _posZ -= _widthTrack;

                        transform.DOMoveZ(_posZ, _speedAnimChar).OnComplete(() =>
                        {
                            _isRight.OnStateAnim = false;
                            SetAnimAfterSwipe(TypeAnim.IsRight, _isRight.OnStateAnim);
                        });
                        _turn.Play(transform);
                        SetAnim(TypeAnim.IsRight, _isRight.OnStateAnim);
                    }
                }
            }
        }

        /// <summary>
        /// Finger released: the gesture flags reset so the next swipe can trigger moves again,
        /// while actions already in progress keep running.
        /// </summary>
        public void OnEndDrag(Vector2 position)
        {
            _isJump.OnState = false;
            _isFall.OnState = false;
            _isLeft.OnState = false;
            _isRight.OnState = false;
        }

        /// <summary>
        /// After a lane change, hands the animation back to jump, to fall or, when unpaused, to
        /// run.
        /// </summary>
        private void SetAnimAfterSwipe(TypeAnim typeAnim, bool value)
        {
            SetAnim(typeAnim, value);

            if (_isJump.OnStateAnim)
            {
                SetAnim(TypeAnim.IsJump, true);
            }
            else if (_isFall.OnStateAnim)
            {
                SetAnim(TypeAnim.IsFall, true);
            }
            else if (!_isPause)
            {
                SetAnim(TypeAnim.IsRun, true);
            }
        }

        public virtual void SetStart()
        {
            _run.Play(transform);

            SetAnim(TypeAnim.IsRun, true);
        }

        public virtual void SetRun()
        {
            ClearAllAnim();
            SetAnim(TypeAnim.IsRun, true);
        }

        /// <summary>
        /// Animator parameters are bools named exactly like the TypeAnim members; without an
        /// Animator this does nothing.
        /// </summary>
        private void SetAnim(TypeAnim name, bool value)
        {
            if (_animator != null)
            {
                _animator.SetBool(name.ToString(), value);
            }
        }

        /// <summary>
        /// Contacts are handled in order: coin, bonus, side hit, ground or hill, then a wall
        /// covered by a bonus. Anything left over crashes the run.
        /// </summary>
        private void CollisionEnter(CollisionType collType, Collider collider)
        {
            var coin = collider.transform.GetComponentInParent<Coin>();
            // A coin is collected only when OnCoinCollision has a subscriber, but the contact
            // returns either way.
            if (coin != null)
            {
                if (OnCoinCollision != null)
                {
                    if (_particle != null)
                    {
                        _particle.Play();
                    }
                    _getMoney.Play(transform);
                    OnCoinCollision(coin);                    
                }
                return;
            }

            var bonus = collider.transform.GetComponentInParent<Bonus>();
            if( bonus != null)
            {
                bonus.ApplyBonus();          
                return;
            }

            // While a side hit is in effect, other contacts are ignored until the next collision
            // exit.
            if (_isSideColision)
                return;

            var x = collType.XType;
            var y = collType.YType;
            var z = collType.ZType;

            // A left hit pushes the character one lane toward -z, not past -2.5, and moves the
            // camera half a lane. A right hit mirrors this toward +z, up to 2.5.
            if (x == XCollisionType.LeftHit)
            {                
                _isSideColision = true;
                OnShakingCamera(false);
                _posCameraZ -= _widthTrack / 2;
                OnDragCamera(_posCameraZ);
                _posZ = System.Math.Max(_posZ - _widthTrack, -2.5f);
                transform.DOMoveZ(_posZ, _speedAnimChar).OnComplete(() =>
                {
                    _isRight.OnStateAnim = false;
                    SetAnimAfterSwipe(TypeAnim.IsRight, _isRight.OnStateAnim);
                });
                SetAnim(TypeAnim.IsRight, _isRight.OnStateAnim);
                return;
            }else
            if (x == XCollisionType.RightHit)
            {
                _isSideColision = true;
                OnShakingCamera(false);
                _posCameraZ += _widthTrack / 2;
                OnDragCamera(_posCameraZ);
                _posZ = System.Math.Min(_posZ + _widthTrack, 2.5f);
                transform.DOMoveZ(_posZ, _speedAnimChar).OnComplete(() =>
                {
                    _isLeft.OnStateAnim = false;
                    SetAnimAfterSwipe(TypeAnim.IsLeft, _isLeft.OnStateAnim);
                });
                SetAnim(TypeAnim.IsLeft, _isLeft.OnStateAnim);
                return;
            }
            else
            {
                // A contact with the current or previous collider is a repeat and is ignored.
                var isNewCollider = (collider != _currentCollider && collider != _beforeCollider);
                if (isNewCollider)
                {
                    if (_currentCollider)
                    {
                        _beforeCollider = _currentCollider;
                    }
                    _currentCollider = collider;

                    // By C# precedence this reads: a non-hill bottom contact, or a non-bottom
                    // contact while already grounded, or a contact from behind. Each of these
                    // counts as ground and ends a fall.
                    if ((!collider.CompareTag(HillTag) && y == YCollisionType.Bottom) || (_countBottomCollision > 0 && y != YCollisionType.Bottom || z == ZCollisionType.Behind))
                    {
                        if (_isFall.OnStateAnim)
                        {
                            _isFall.SetAllState(false);
                            SetRun();
                        }
                        _countBottomCollision++;
                        return;
                    }
                    else if (collider.CompareTag(HillTag))
                    {
                        _countBottomCollision++;
                        // Hill target: its length plus 0.1, and its top (min y plus height, which
                        // is max y) minus 0.2.
                        _sizeHill = new Vector2(collider.bounds.size.x + .1f, collider.bounds.size.y + collider.bounds.min.y - .2f);
                        ClearAllAnim();
                        _isFall.SetAllState(false);
                        SetAnim(TypeAnim.IsRun, true);
                        _isHill.OnState = true;
                        JumpOnHill += CalculatePositionY;
                        return;
                    }
                }
                else
                {
                    return;
                }                

                // Walls of either size are ignored while the matching crash bonus is active.
                if (collider.CompareTag(SmallWallTag) && _bonusController.SmallWallCrash)
                    return;

                if (collider.CompareTag(BigWallTag) && _bonusController.BigWallCrash)
                    return;
            }
                
            // Crash: the character moves back over 0.5 s, at start height, to one capsule width
            // before the obstacle's front edge. It then shakes vertically, plays the crash
            // animation and sounds, stops its body and reports game over.
            var capsule = transform.GetComponentInChildren<CapsuleCollider>();
            // Shift char
            transform.DOMove(new Vector3(collider.bounds.min.x - capsule.bounds.size.x, _startPosition.y, transform.position.z), 0.5f);

            if (OnShakingCamera != null)
            {
                OnShakingCamera(true);
            }

            ClearAllAnim();
            SetAnim(TypeAnim.IsCrash, true);

            _run.Stop(transform);
            _gameOver.Play(transform);
            _rb.velocity = Vector3.zero;

            if (GameOver != null)
            {
                GameOver();
            }
        }

        /// <summary>
        /// The collider just left becomes the previous one, so touching it again right away still
        /// counts as a repeat; leaving the previous one forgets it.
        /// </summary>
        private void CollisionExit(Collider collider)
        {
            if(collider == _beforeCollider)
            {
                _beforeCollider = null;
            }
            if(collider == _currentCollider)
            {
                _beforeCollider = _currentCollider;
                _currentCollider = null;
            }            
            // Any exit ends a side hit.
            _isSideColision = false;
            if (_isPause)
            {
                return;
            }
            // When the last ground contact ends outside a rising jump, a fall starts. The start
            // height returns to base, the curve time moves to its falling part, the camera is
            // lowered and the hill size clears.
            if (_countBottomCollision > 0)
            {
                _countBottomCollision--;
                if (_countBottomCollision <= 0 && !_isJump.OnStateAnim)
                {                    
                    _countBottomCollision = 0;
                    _jumpStartHeight = _startPosition.y;
                    _isFall.SetAllState(true);                    
                    ClearAllAnim();
                    _jumpTime = JumpCurve.keys[JumpCurve.keys.Length - 2].time;
                    if (OnHill != null)
                        OnHill(0, 0);
                    _sizeHill = Vector2.zero;
                    SetAnim(TypeAnim.IsFall, true);
                }
            }
        }

        /// <summary>
        /// One-shot: sets the height to the time already spent on the hill times the climb speed,
        /// plus 0.2. Example: 1.2 into the hill at SpeedX 12 and speed 4 gives 0.1 s × 4 + 0.2 =
        /// 0.6.
        /// </summary>
        private void CalculatePositionY(float speedHeight)
        {
            JumpOnHill -= CalculatePositionY;
            var newPosition = (transform.position.x - _currentCollider.bounds.min.x) / SpeedX * speedHeight;
            transform.position = new Vector3(transform.position.x, newPosition + .2f, transform.position.z);            
        }

        /// <summary>
        /// Sets every TypeAnim parameter to false.
        /// </summary>
        private void ClearAllAnim()
        {
            foreach (TypeAnim item in Enum.GetValues(typeof(TypeAnim)))
            {
                SetAnim(item, false);
            }
        }
    }
}
