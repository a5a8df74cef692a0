/*
 * Owns the pet's lather. It creates suds under the soap, tracks them, and toggles the
 * SoapsudsPlaceContainer colliders that act as soapable zones. CreateSoapsuds runs while the soap
 * is active. Each interval it places one sud where a downward ray along -z hits the Soapsud layer,
 * and it adds purity and experience for suds up to the configured count. Reaching that count
 * triggers the soap reward.
 */
using Config.MyBearConfig.Bathroom;
using UniRx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityDI.SceneObjectBinding;
using MyBear.Extension;
using MyBear.Ui.View.Bathroom;
using MyBear.GameState;
using UnityEngine;

namespace MyBear.UI.View.Bathroom
{
	public class SoapsudsPlace : SceneObject
	{
		[Dependency]
		public GameStateProvider GameStateProvider { get; set; }

		public int Count
		{
			get
			{
				// Fading suds are excluded, so anything already being rinsed no longer counts as
				// lather.
				return _soapsuds.Count(x => !x.IsFading);
			}
		}

		[SerializeField]
		private Soapsud _soapsudPrefab;

		private List<Collider> _zoneColliders = new List<Collider>();
		private List<Soapsud> _soapsuds = new List<Soapsud>();

		private const string LayerName = "Soapsud";

		public void Clear()
		{
		    foreach (var soapsud in _soapsuds)
		    {
				if(soapsud != null)
					Destroy(soapsud.gameObject);
		    }
		    _soapsuds.Clear();
		}

		public void FadeAll()
		{
		    foreach (var soapsud in _soapsuds)
		        soapsud.StartFade();
		}

		public void EnableZone(bool isOn)
		{
			foreach(var zone in _zoneColliders)
			{
				zone.enabled = isOn;
			}
		}
        
        public IEnumerator CreateSoapsuds(Soap soap, Action soapDeactivated)
		{
			var soapsudCreationTimeout = soap.Config.SoapsudCreationTimeout;
			var experience = GameStateProvider.GameState.TuttorialComplete ? 
                soap.Config.SoapsudExperience : soap.Config.SoapsudTutorExperience;
			var maxCount = soap.Config.SoapsudCountForMaxPurity;
			// Each sud adds an equal share of 100 purity. For example, a max count of 10 gives 10
			// per sud.
			var purityStep = 100.0f / maxCount;
			var startPurity = soap.StartPurity;

			int layerMask = 1 << LayerMask.NameToLayer(LayerName);

			while (soap.IsActive)
			{
				RaycastHit hit;
				// A sud is placed only when the soap overlaps no existing non-fading sud.
				if (HaveFreeSpace(soap) && 
					Physics.Raycast(soap.transform.position, Vector3.back, out hit, Mathf.Infinity, layerMask))
				{
					var soapsud = Instantiate(_soapsudPrefab, transform);
					soapsud.transform.position = hit.point;
					// Parenting the sud to the collider it hit makes it move with that part of the
					// pet.
					soapsud.transform.SetParent(hit.collider.transform, true);
					soapsud.Init(soap.Config, OnSoapsudDestroy);
					_soapsuds.Add(soapsud);
					
					// Only suds that keep the count at or below the max raise purity, so extra
					// lather gives nothing.
					if(Count <= maxCount)
					{
						float startP = GameStateProvider.Purity.Value;
						GameStateProvider.Purity.Subject.OnNext(purityStep);
						float endP = GameStateProvider.Purity.Value;

						// Experience is granted only if the purity value actually rose.
						if(endP > startP)
							GameStateProvider.Experience.Subject.OnNext(experience);

						// The reward fires when the count lands exactly on the max.
						if (Count == maxCount)
						{
							float diff = endP - startPurity;
							if (diff > 0.0f)
							{
								soap.GiveReward(diff);
							}
						}
					}					
				}
				
				yield return new WaitForSeconds(soapsudCreationTimeout);
			}
			// Runs only when the loop ends because the soap turned inactive; a StopCoroutine call
			// skips it.
			soapDeactivated.SafeInvoke();
		}

		private void Start()
		{
		    // Zones are collected once at Start and kept disabled until a soap or shower drag
		    // enables them.
		    var zones = GetComponentsInChildren<SoapsudsPlaceContainer>();
		    _zoneColliders = zones.Select(x => x.Collider).ToList();
		    EnableZone(false);
		}

		private void OnSoapsudDestroy(Soapsud soapsud)
		{
			// Called when a fade finishes.
			_soapsuds.Remove(soapsud);
			Destroy(soapsud.gameObject);
		}

		private bool HaveFreeSpace(Soap soap)
		{
			return soap.SoapsudBalance == 0;
		}
	}	
}
