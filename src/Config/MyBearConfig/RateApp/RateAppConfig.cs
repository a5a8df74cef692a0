/*
 * When the rate-the-app window is offered: at the listed new levels, after the reward of the
 * listed album blocks (0-based), and after album page rewards when AlbumPage is set. State is the
 * player's answer kept in the game state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.MyBearConfig.RateApp
{
	public class RateAppConfig : ScriptableObject
	{
		public enum State
		{
			NotSet,
			Later,
			Never,
			Rated
		}

		public List<int> Levels = new List<int>();
		public List<int> AlbumBlocks = new List<int>();
		public bool AlbumPage;
	}
}
