/*
 * Puts a value from code into the localized template of its key ("{0}" marks the place) and shows
 * the result in the Text beside it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityUi.Localization
{
    [RequireComponent(typeof(Text))]
    public class UiTextCodeLocalizer : MonoBehaviour
    {
        [SerializeField] private string _key;

        public void Localize(string arg)
        {
            GetComponent<Text>().text = Localization.Get(_key).Replace("{0}", arg);
        }
    }
}
