/*
 * Fills the {p} placeholder in the attached Text with the Version text asset, after removing its
 * "Version: " prefix. If the asset is missing, the text stays as it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Game
{
	public class VersionLabel : MonoBehaviour
	{
	    void Start ()
	    {
            var ver = Resources.Load<TextAsset>("Version");
	        if (ver != null)
	        {
                var text = GetComponent<Text>();
                var localText = GetComponent<Text>().text;
                text.text = localText.Replace("{p}", ver.text.Replace("Version: ", string.Empty));
	        }
	    }
	}
}
