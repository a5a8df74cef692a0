/*
 * Two kinds of tutorial step, Sprite and Text, valued 0 and 1.
 */
using DRARITEC.Generic.Config;
using UnityEngine;

namespace Config.MyBearConfig.GameTutorial
{
	public enum StepType
	{
		Sprite,
		Text
	}
}
