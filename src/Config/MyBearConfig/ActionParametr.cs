/*
 * Describes one named, typed parameter tied to a pet action and a numeric change amount.
 */
using System;
using MyBear.Enums;

namespace Config.MyBearConfig
{
	[Serializable]
    [ParametrType]
    public class ActionParametr
    {
        public string Name;
        public string Description;

        public string Type;

        public ActionEnum Action;
        public float Delta;
	}
}
