/*
 * Holds the editable list of pet actions, which starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.MyBearConfig
{
    
    public class ActionsConfig : ScriptableObject
    {
        public List<BearAction> Actions = new List<BearAction>();
	}
}
