using JalraTia;
using JalraTia.Audio;
using JalraTia.Ui;
using JalraTia.UI;
using JalraTia.UI.View;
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
