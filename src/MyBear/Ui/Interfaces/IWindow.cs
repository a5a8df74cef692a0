/*
 * Contract for a window that can be shown, hidden, enabled or disabled, with close and shown
 * events.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

namespace MyBear.Ui.Interfaces
{
	public interface IWindow
	{
		event Action Close;
		event Action OnShowed;
		void Show();		
		void Hide();
		void Disable();
		void Enable();
		bool CanHide { get; set; }
	}
}
