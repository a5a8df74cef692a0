/*
 * A block of album pages; completing all of them gives RewardItem (may be empty) and opens the
 * next block. Background is shown on the block's reward page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyBear.Config.Album
{
	[Serializable]
	public class Block
	{
		public List<Page> Pages;
		public string RewardItem;
		public Sprite Background;
	}
}
