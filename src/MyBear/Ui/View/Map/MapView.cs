/*
 * Holds the map screen's scene references: level buttons, bear, option and info tabs, close
 * buttons, scroll view, clouds, and positions and timing for movement.
 */
using System.Collections.Generic;
using Controllers.Ui;
using DG.Tweening;
using MyBear.Map;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MyBear.UI.View.Map
{
	public class MapView : SceneObject
	{
		[Dependency] public MapController MapController { get; set; }
		public List<MapButtonView> Buttons;
		public GameObject Bear;
		
		public GameObject OptionsPanel;
		public GameObject Fader;
		public ToggleWithClick OptionsButton;
		public ToggleWithClick InfoButton;
		public GameObject OptionsTab;
		public GameObject InfoTab;
		public Button PanelCloseButton;
		public Button BarHideFader;
		
		public MapInfoView InfoView;

		public ScrollRect ScrollRect;

		public RectTransform[] CloudRoots;
		public RectTransform Clouds;

		[Space] [SerializeField] public float StartPos;
		public float EndPos;
		public float MoveTime;

		/// <summary>
		/// Hands this view to MapController during Awake, after base setup, so the controller gets
		/// the serialized references before any Start runs.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			MapController.Init(this);
		}
	}
}
