/*
 * Drives the shower head the player drags over the pet and pays one coin reward once the lather is
 * gone. The first drag turns on the ShowerSweeper child and the soapsud zones, keeps the head at
 * or above a height border, and arms the reward. When every non-fading soapsud is gone, the reward
 * pays the purity gained since Init or the last paid reward. The sweeper reports entering and
 * leaving a ShowerZone through ShowerTaken, which feeds TakeShower and FinishShower; these set the
 * character's "Taking_shower", "Is_soaped" and "Finish_shower" flags. Leaving the zone clears
 * "Taking_shower" only after the finish delay, and a finish asked for during that delay waits for
 * the timer. Init must run before any drag, because it finds the scene objects and creates the
 * sweeper.
 */
using Config.MyBearConfig.Coins;
using DRARITEC.Audio;
using DG.Tweening;
using System;
using System.Linq;
using UniRx;
using MyBear.Extension;
using Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using Config.MyBearConfig.Bathroom;
using MyBear.Ui.View.Bathroom;
using MyBear.Stat;
using MyBear.Enviroment;

namespace MyBear.UI.View.Bathroom
{
	public class Shower : DraggableObject, ITutorialObject, ISoundPlayer
	{
		private const string ShowerEvent = "BathRoom_Bath_Shower_max";

		public event Action<bool> Use;
		public event Action Complete;

		private SoapsudsPlace _soapsudsPlace;
		private ShowerSweeper _showerSweeper;
		private AnimationCurve _curve;
		private CleanEffect _cleanEffect;
		private IDisposable _takingShowerTimer;
		private float _startPurity;
		private float _dragYBorder;
		private float _finishDelay;
		private int _soapsudRewardCount;
		private int _soapsudPlaceCount;
		private bool _isRewardAvailable;
		private bool _isFinishShowerDelayed;
		private bool _isTakingShowerDelayed;

		public void Init(BathroomConfig config, Transform inventoryPlace, ShowerSweeper showerFxPrefab, Action<CoinsReward.Type, float> rewardCallback)
		{
			_soapsudsPlace = FindObjectOfType<SoapsudsPlace>();
			_cleanEffect = FindObjectOfType<CleanEffect>();
			_cleanEffect.ShowCleanEffect(false);
			RewardCallback = rewardCallback;
			ReturnTime = config.ShowerReturnTime;
			IdleTime = config.ShowerIdleTime;
			IdleShift = config.ShowerIdleShift;
			_curve = config.ShowerCurve;
			_dragYBorder = config.ShowerYBorder;
			_soapsudRewardCount = config.SoapsudCountForMaxPurity;
			_finishDelay = config.ShowerFinishDelay;
			transform.SetParent(inventoryPlace, true);
			// The sweeper is a child, so it follows the head, and it stays inactive until a drag
			// begins.
			_showerSweeper = Instantiate<ShowerSweeper>(showerFxPrefab, transform, false);
			_showerSweeper.ShowerTaken = OnShowerTaken;
			_showerSweeper.gameObject.SetActive(false);
			// Captured here and moved on by each paid reward, not at the start of each drag.
			_startPurity = GameStateProvider.Purity.Value;
			Init(InitType.Moveable);
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);

			if (!IsOneBeginDrag)
				return;

			_showerSweeper.gameObject.SetActive(true);
			_soapsudsPlace.EnableZone(true);
			// Keeps the largest count of non-fading suds seen at any drag start.
			_soapsudPlaceCount = Mathf.Max(_soapsudsPlace.Count, _soapsudPlaceCount);
			// The reward is armed either during the tutorial or once enough lather has ever been
			// present. For example, with a threshold of 10 and a peak of 7 suds, this drag pays
			// nothing.
			_isRewardAvailable = !GameStateProvider.GameState.TuttorialComplete || _soapsudPlaceCount >= _soapsudRewardCount;
			Use.SafeInvoke(true);
			PlaySound(Sound.SFX0044_WaterTapOpen);
			PlaySound(Sound.SFX0037_Water);
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if (!IsActive)
				return;
			
			base.OnDrag(eventData);

			// When the pointer goes below the border, the head is snapped onto it, so it never
			// dips under that height.
			if (WorldPosOnDrag.y < _dragYBorder)
			{
				var pos = WorldPosOnDrag;
				pos.y = _dragYBorder;
				transform.position = pos;
			}

			// Clearing _isRewardAvailable makes this fire at most once per armed drag. It fires as
			// soon as the last non-fading sud starts fading. For example, start purity 40 and
			// current purity 90 pass 50 to the callback.
			if(_soapsudsPlace.Count == 0 && _isRewardAvailable)
			{
				_isRewardAvailable = false;
				float endPurity = GameStateProvider.Purity.Value;
				float diff = endPurity - _startPurity;
				if (diff > 0.0f) 
				{
					_cleanEffect.ShowCleanEffect(true);
					RewardCallback.SafeInvoke(CoinsReward.Type.Shower, diff);
					StatSender.SendEvent(GameEvents.Soft_Plus, new StatEvent(ShowerEvent));
					_startPurity = endPurity;
				}
			}
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);

			if (!IsOneEndDrag)
				return;

			EndDragManual();
			Use.SafeInvoke(false);
			StopSound(Sound.SFX0037_Water);
		}

		public void PlaySound(Sound sound)
		{
			sound.Play();
		}

		public void ForceSoapsudsFade()
		{
			_soapsudsPlace.FadeAll();
		}

		public void EndDragManual()
		{
			_showerSweeper.gameObject.SetActive(false);
			_soapsudsPlace.EnableZone(false);
			// Passing false starts the delayed clearing of "Taking_shower" even when the head was
			// not over the zone.
			TakeShower(false);
			FinishShower();
			// Reset last, after FinishShower has read the count.
			_showerSweeper.ResetSweepCount();
		}

		public Vector3 StartTutorPos { get { return transform.position; } }
		public Vector3 EndTutorPos { get {	return transform.position; } }

		protected override Sequence GetReturnSequence()
		{
            var seq = base.GetReturnSequence();
            seq.Append(transform.DOLocalMove(ReturnPos, ReturnTime).SetEase(_curve));
            return seq;
		}

		protected override Sequence GetInitSequence(Transform target, Vector3 startPos)
		{
			return base.GetInitSequence(transform, ReturnPos);
		}

		private void OnShowerTaken(bool isShowerAbove)
		{
            TakeShower(isShowerAbove);
            if (!isShowerAbove)
                FinishShower();
		}

        private void TakeShower(bool isShowerAbove)
        {
            // Disposing the pending timer means that entering the zone again cancels a scheduled
            // clear, so only the latest enter or leave decides the flag.
            if (_takingShowerTimer != null)
                _takingShowerTimer.Dispose();
            if (isShowerAbove)
            {
                Character.Handler["Taking_shower"] = true;
            }
            else
            {
                _isTakingShowerDelayed = true;
                _takingShowerTimer = Observable.Timer(
                    TimeSpan.FromSeconds(_finishDelay)).Subscribe((l) =>
                        {
                            _isTakingShowerDelayed = false;
                            Character.Handler["Taking_shower"] = false;
                            if (!_isFinishShowerDelayed)
                                return;
                            _isFinishShowerDelayed = false;
                            SetFinishShowerFlags();                          
                        }).AddTo(this);
            }
        }

        private void FinishShower()
        {
            // Finishes only when no non-fading suds remain and at least one sud was swept since
            // the last zone entry or reset.
            if (_soapsudsPlace.Count == 0 && _showerSweeper.SweepCount > 0)
                SetFinishShowerFlags();
        }

        private void SetFinishShowerFlags()
        {
            Character.Handler["Is_soaped"] = false;
            // While the clear of "Taking_shower" is pending, "Finish_shower" is postponed. The
            // timer callback then sets it.
            if(!_isTakingShowerDelayed)
                Character.Handler["Finish_shower"] = true;
            else
                _isFinishShowerDelayed = true;
        }

        private void StopSound(Sound sound)
        {
            sound.Stop();
        }

		private void OnDestroy()
		{
			// Detaches the callback so the sweeper no longer calls into a destroyed Shower.
			_showerSweeper.ShowerTaken = null;
		}
	}
}
