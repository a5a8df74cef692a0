/*
 * Relays score and level values to two RunnerScore labels. Coin rewards go into the score's
 * AddValue, so GetScore returns the distance score plus rewards.
 */
using UnityEngine;
using DG.Tweening;

namespace MyBear.Runner
{
    public class RunnerUi : MonoBehaviour
    {
        [SerializeField]
        private RunnerScore Score;
        [SerializeField]
        private RunnerScore Level;

        [SerializeField]
        private Transform _scoreScale;

        [SerializeField]
        private Vector3 _scale;

        [SerializeField]
        private UnityEngine.UI.Button _backButton;
        public UnityEngine.UI.Button BackButton { get { return _backButton; } }

        public void SetScore(int score)
        {
            Score.Value = score;
        }

        public int GetScore()
        {
            return Score.Value + Score.AddValue;
        }

        /// <summary>
        /// Pulses the score transform: it resets to scale 1, grows to _scale in 0.2 s, then returns
        /// in 0.1 s. The label shows the added reward only after the next SetScore.
        /// </summary>
        public void IncScore(int score)
        {
            Score.AddValue += score;
            _scoreScale.localScale = Vector3.one;
            _scoreScale.DOScale(_scale, 0.2f).OnComplete( () => 
            {
                _scoreScale.DOScale(Vector3.one, 0.1f);
            });
        }

        public void IncLevel()
        {
            Level.Value += 1;
        }

        public void ShowRunnerScore(bool isShow)
        {
            Score.gameObject.SetActive(isShow);
        }
    }
}
