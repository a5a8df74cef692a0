/*
 * A score label that shows Value plus AddValue. Changing AddValue alone leaves the text as it is;
 * only setting Value refreshes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Runner
{
    public class RunnerScore : MonoBehaviour
    {
        [SerializeField]
        Text _label;

        public int AddValue;
        int _value;

        void Start()
        {
            _label.text = "0";
        }

        public int Value
        {
            get { return _value; }
            set
            {
                _label.text = string.Format("{0}", AddValue + value);                
                _value = value;
            }
        }
    }
}
