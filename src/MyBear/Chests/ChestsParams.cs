/*
 * Holds the saved lists of prize chests and time chests. Assigning a list through either setter
 * calls SaveController.SaveState, but adding to or removing from the returned list does not.
 */
using System.Collections.Generic;
using Config.MyBearConfig.Chest;

namespace MyBear.Chests
{
    public class ChestsParams
    {
        private List<ChestPrize> _chests;
        private List<TimeChest> _timeChest;

        /// <summary>
        /// Starts with empty lists, so the getters return empty lists rather than null until a
        /// setter replaces them.
        /// </summary>
        public ChestsParams()
        {
            _chests = new List<ChestPrize>();
            _timeChest = new List<TimeChest>();
        }

        public List<ChestPrize> AvailableChests
        {
            get { return _chests; }
            set
            {
                _chests = value;
                SaveController.SaveState();
            }
        }
        
        public List<TimeChest> AvailableTimeChest
        {
            get { return _timeChest; }
            set
            {
                _timeChest = value;
                SaveController.SaveState();
            }
        }
    }
}
