/*
 * Row of heart icons, one child each: the first hearts are shown, the rest hidden.
 */
using UnityEngine;

namespace MyBear.Ui.Common
{
    public class Hearts : MonoBehaviour
    {
        public void Init(int count)
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i < count);
            }
        }
    }
}
