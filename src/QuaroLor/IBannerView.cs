/*
 * Shows a banner texture or hides it, with banner and close click events.
 */
using System;
using UnityEngine;

namespace QuaroLor
{
	public interface IBannerView
	{
		void Show(Texture2D texture);

		void Hide();
		
		event Action BannerClicked;

		event Action CloseClicked;
	}
}
