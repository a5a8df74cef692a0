/*
 * Trigger helper on the soap. It counts the non-fading suds the soap currently overlaps, and it
 * runs SoapsudsPlace.CreateSoapsuds while an active soap is inside a SoapsudsPlaceContainer. The
 * coroutine ends when the soap leaves the container, or on its own when the soap turns inactive,
 * which clears _isSoapIn and the coroutine handle through OnSoapDeactivated.
 */
using MyBear.UI.View.Bathroom;
using UnityEngine;

namespace MyBear.Ui.View.Bathroom
{
	public class SoapsudBalancer : MonoBehaviour
	{
		private Soap _soap;
		private SoapsudsPlace _soapsudsPlace;
		private Coroutine _soapsudsCreationRoutine;
		/// <summary>
		/// Read as Soap.SoapsudBalance; a new sud is only made when this is zero.
		/// </summary>
		private int _balance;
		private bool _isSoapIn;

		public int Balance 
		{ 
			get { return _balance; }
			set { _balance = value; }
		}

		public void Init(Soap soap, SoapsudsPlace soapsudsPlace)
		{
			_soap = soap;
			_soapsudsPlace = soapsudsPlace;
		}

		private void OnTriggerEnter(Collider coll)
		{
			if (IsActiveSoapsud(coll))
				_balance++;
			
			var soapsudsPlaceContainer = GetSubject<SoapsudsPlaceContainer>(coll);
			// _isSoapIn together with the null check starts at most one creation coroutine.
			if (soapsudsPlaceContainer != null && _soap.IsActive && !_isSoapIn)
			{
				_isSoapIn = true;
				if (_soapsudsCreationRoutine == null)
					_soapsudsCreationRoutine = StartCoroutine(_soapsudsPlace.CreateSoapsuds(_soap, OnSoapDeactivated));
			}
		}

		/// <summary>
		/// Covers a soap that becomes active while it already sits in a container, where no new
		/// enter event fires.
		/// </summary>
		private void OnTriggerStay(Collider coll)
		{
			if (_isSoapIn)
				return;

			var soapsudsPlaceContainer = GetSubject<SoapsudsPlaceContainer>(coll);
			if (soapsudsPlaceContainer != null && _soap.IsActive)
			{
				_isSoapIn = true;
				if (_soapsudsCreationRoutine == null)
					_soapsudsCreationRoutine = StartCoroutine(_soapsudsPlace.CreateSoapsuds(_soap, OnSoapDeactivated));
			}
		}

		private void OnTriggerExit(Collider coll)
		{
			if (IsActiveSoapsud(coll))
			{
				_balance--;
				// Soap resets the balance to zero at drag start while suds may still overlap;
				// their later exits would otherwise push it negative.
				if (_balance < 0)
					_balance = 0;
			}
			
			var soapsudsPlaceContainer = GetSubject<SoapsudsPlaceContainer>(coll);
			if(soapsudsPlaceContainer != null)
			{
				_isSoapIn = false;
				if (_soapsudsCreationRoutine != null)
				{
					// The handle is nulled so a later entry can start a new coroutine.
					StopCoroutine(_soapsudsCreationRoutine);
					_soapsudsCreationRoutine = null;
				}
			}
		}

		private void OnSoapDeactivated()
		{
			_isSoapIn = false;
			_soapsudsCreationRoutine = null;
		}

		private T GetSubject<T>(Collider coll) where T : MonoBehaviour
		{
			return coll.GetComponent<T>();
		}

		private bool IsActiveSoapsud(Collider coll)
		{
			var soapsud = coll.GetComponent<Soapsud>();
			return soapsud != null && !soapsud.IsFading;
		}
	}
}
