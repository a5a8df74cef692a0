/*
 * Soap the player drags over the pet to make lather. Drag start resets the SoapsudBalancer,
 * records the start purity and opens the soapsud zones. SoapsudsPlace reads Config, StartPurity
 * and SoapsudBalance while it creates suds, and it calls GiveReward when lather reaches its
 * maximum.
 */
using Config.MyBearConfig.Bathroom;
using Config.MyBearConfig.Coins;
using System;
using Tutorial;
using UnityEngine;
using MyBear.Ui.View.Bathroom;
using MyBear.Stat;
using MyBear.Extension;
using UnityEngine.EventSystems;

namespace MyBear.UI.View.Bathroom
{
	public class Soap : RotatableObject, ITutorialObject
	{
		public event Action<bool> Use;
		public event Action Complete;

        private const string SoapEvent = "BathRoom_Bath_Soap_max";

		private SoapsudBalancer _soapsudBalancer;		
		private SoapsudsPlace _soapsudsPlace;
		private BathroomConfig _config;
		private float _startPurity;

		public BathroomConfig Config { get { return _config; } }
		public float StartPurity { get { return _startPurity; }	}
		public int SoapsudBalance
		{
			get 
			{ 
				// Returning -1 makes SoapsudsPlace's free-space test (balance == 0) fail, so no
				// suds are made without the component.
				if (_soapsudBalancer == null)
				{
					Debug.LogErrorFormat("Компонент SoapsudBalancer отсутствует на объекте {0}", name);
					return -1;
				}					
				return _soapsudBalancer.Balance; 
			}
		}

		public Vector3 StartTutorPos { get { return transform.position; } }
		public Vector3 EndTutorPos { get { return transform.position; } }

		public void Init(BathroomConfig config, Action<CoinsReward.Type, float> rewardCallback)
		{
			_config = config;	
			_soapsudsPlace = FindObjectOfType<SoapsudsPlace>();
			_soapsudBalancer = GetComponentInChildren<SoapsudBalancer>();
			_soapsudBalancer.Init(this, _soapsudsPlace);

			HeadCenter = _soapsudsPlace.transform;

            RewardCallback = rewardCallback;
            ReturnTime = _config.SoapReturnTime;
            IdleTime = _config.SoapRollTime;
            // The idle motion is a rotation about z by the configured angle.
            IdleShift = new Vector3(0.0f, 0.0f, _config.SoapRotateAngle);
            Init(InitType.Rotatable);
        }

		/// <summary>
		/// During the tutorial, the reward also locks rotation before Complete is raised.
		/// </summary>
		public void GiveReward(float purityDiff)
		{
			StatSender.SendEvent(GameEvents.Soft_Plus, new StatEvent(SoapEvent));
            RewardCallback.SafeInvoke(CoinsReward.Type.Soap, purityDiff);

            if (!GameStateProvider.GameState.TuttorialComplete)
                _blockRotationByTutor = true;

            Complete.SafeInvoke();
		}

		public override void OnBeginDrag (PointerEventData eventData)
		{
			base.OnBeginDrag (eventData);

            if (!IsOneBeginDrag)
                return;

			// The balance is zeroed and the start purity re-recorded on every first drag begin.
			// The purity difference later passed to GiveReward is measured from this value.
			_soapsudBalancer.Balance = 0;
			_startPurity = GameStateProvider.Purity.Value;
			
            Character.Handler["Is_soaped"] = true;
			_soapsudsPlace.EnableZone(true);
			Use.SafeInvoke(true);
		}

		public override void OnDrag (PointerEventData eventData)
		{
			if (!IsActive)
                return;

			base.OnDrag (eventData);
		}

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);

            if (!IsOneEndDrag)
                return;

			// Shows the pet as soaped while any non-fading lather remains.
			Character.Handler["Is_soaped"] = _soapsudsPlace.Count > 0 ? true : false;
            _soapsudsPlace.EnableZone(false);
			Use.SafeInvoke(false);
        }
	}
}
