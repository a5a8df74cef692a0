/*
 * Parental gate: asks a product of two numbers and offers answer buttons. The right answer runs the
 * protected action; any answer or the close button removes the gate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace MyBear.Ui
{
    public class ParentControllWindow : MonoBehaviour
    {
        [SerializeField] private Text _question;
        [SerializeField] private Button[] _answers;
        [SerializeField] private Button _close;

        private Action _onSucceed = () => { };

        public void SetSucceedAction(Action onSucceed)
        {
            _onSucceed = onSucceed;
        }

        private void Start()
        {
            int a = Random.Range(3, 10), b = Random.Range(3, 10);
            _question.text = a + " x " + b + " = ?";
            var right = Random.Range(0, _answers.Length);
            for (var i = 0; i < _answers.Length; i++)
            {
                var correct = i == right;
                _answers[i].GetComponentInChildren<Text>().text = (a * b + (i - right) * Random.Range(1, 4)).ToString();
                _answers[i].onClick.AddListener(() =>
                {
                    if (correct)
                        _onSucceed();
                    Destroy(gameObject);
                });
            }
            if (_close != null)
                _close.onClick.AddListener(() => Destroy(gameObject));
        }
    }
}
