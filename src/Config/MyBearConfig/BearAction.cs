/*
 * Describes a pet action whose name can be checked.
 */
using System;
using System.Text.RegularExpressions;

namespace Config.MyBearConfig
{
    [Serializable]
    public class BearAction
    {
        private const string ActionRegex = @"^[A-Za-z]+$";

        public string Description;
        public string ActionName;
        /// <summary>
        /// Returns false for null, then accepts only non-empty names made solely of the ASCII
        /// letters A-Z and a-z; spaces, digits and other symbols fail.
        /// </summary>
        public bool IsValid() 
        {
        	if (ActionName == null)
        		return false;

            var regex = new Regex(ActionRegex);
            if (!regex.IsMatch(ActionName))
                return false;
            return true;
        }

        public override string ToString()
        {
            return string.Format("ActionName = {0}, Description = {1}", ActionName, Description);
        }
    }
}
