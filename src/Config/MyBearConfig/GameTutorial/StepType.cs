using DRARITEC.Generic.Config;
using DRARITEC.Generic.Config.Utils;
using UnityEngine;

namespace Config.MyBearConfig.GameTutorial
{
	public enum StepType
	{
		Sprite,
		Text
	}
}
