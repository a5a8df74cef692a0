/*
 * Base for the market components, giving each the serialized _folder that names the market
 * subfolder.
 */
using MyBear;
using MyBear.Audio;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Market
{
	public class MarketBase: SceneObject
	{
		[SerializeField] protected string _folder = "Market";
	}
}
