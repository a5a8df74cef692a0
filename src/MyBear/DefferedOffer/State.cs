/*
 * Three states, Common, AbTest and AfterAbTest, valued 0 to 2.
 */
using MyBear.Store;
using MyBear.TimeUtils;
using DRARITEC.IAP;

namespace MyBear.DefferedOffer
{
	public enum State
	{
		Common,
		AbTest,
		AfterAbTest
	}
}
