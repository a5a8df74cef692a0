/*
 * Lists the minigames available to players, split into internal minigames and showcases that both
 * derive from Minigame and carry an Index.
 */
using MyBear.Config.Minigames;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace MyBear.Config.Minigames
{

    public class MinigamesConfig : ScriptableObject
    {
        public int ContinueGameHardValue;

        public List<MinigameInternal> MinigamesInternal = new List<MinigameInternal>();
        public List<ShowCase> ShowCases = new List<ShowCase>();

		/// <summary>
		/// Builds a new array on every read by joining both lists and sorting by Index; OrderBy is
		/// stable, so on equal indices internal minigames stay ahead of showcases.
		/// </summary>
		public Minigame[] Minigames {
			get {
				return MinigamesInternal.Select(mi => mi as Minigame).Concat(
					ShowCases.Select(sc => sc as Minigame)).OrderBy(m => m.Index).ToArray();
			}
		}

        public Purchases.PurchaseSettingsMinigamesX2MinigamesResult PurchaseX2Settings = new Purchases.PurchaseSettingsMinigamesX2MinigamesResult();
    }

    public abstract class Minigame
    {
        public string Name;
        public string LocKey;
		public Sprite Sprite;
		public int Index;

        protected Minigame(int index)
		{
            Index = index;
		}
	}

	[Serializable]
	public class MinigameInternal : Minigame
	{
		public InternalMinigames MinigameType;

		public MinigameInternal(int index) : base(index) {}
	}

	[Serializable]
	public class ShowCase : Minigame
	{
		public ShowCase(int index) : base(index) {}
	}
}
