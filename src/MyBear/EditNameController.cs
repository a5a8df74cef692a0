/*
 * Shows the name editor on top of the current windows, fills it with the saved name, focuses the
 * input, and returns the editor's window.
 */
using System.Linq;
using MyBear.GameState;
using MyBear.UI;
using MyBear.UI.View;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear
{
	public class EditNameController : SceneObject
	{
		[Dependency]
		public GameStateProvider GameStateProvider { get; set; }

		[Dependency]
		public PrefabProviderProxy PrefabProviderProxy { get; set; }

		[Dependency]
		public Ui.UiController UiController { get; set; }

		private EditNameView _view;

		public StandartWindow ShowNameEditPanel()
		{
			_view = UiController.ShowWindow<EditNameView>(PrefabProviderProxy.PrefabProvider.EditName,new Ui.ShowParams()
			{
				BlockAnimationSounds = false,
				ChangeStateToEmpty = false,
				HidePreviousWindows = false
			});

			_view.Name.text = GameStateProvider.Name;
			// Limits typed names to 10 characters.
			_view.Name.characterLimit = 10;
			var standartWindow = _view.GetComponent<StandartWindow>();
			_view.Name.onEndEdit.AddListener((charName) =>
			{
				// An empty entry keeps the old name. Either way, NameSubject republishes the
				// current name and the window closes when editing ends.
				GameStateProvider.Name = !charName.Any() ? GameStateProvider.Name : charName;
				GameStateProvider.NameSubject.OnNext(GameStateProvider.Name);
				standartWindow.Hide();
			});

			// Focuses the field so the user can type straight away.
			_view.Name.ActivateInputField();
			return standartWindow;
		}
	}
}
