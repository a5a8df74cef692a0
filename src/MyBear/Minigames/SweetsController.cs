/*
 * Spawns and tracks the sweets thrown at birds. SendSweet creates a sweet under the sweets place,
 * subscribes to its FlightCompleted and keeps it in _sweets. When a sweet lands, SweetFlought
 * reports its bird, and then the sweet is removed and destroyed. UpdateSweets and PauseSweets pass
 * config changes and pause state to every live sweet.
 */
using System;
using System.Collections.Generic;
using Config.Minigames.Birds;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Minigames
{
    public class SweetsController : SceneObject
    {
        [SerializeField]
        private Sweet     _sweetPrefab;
        [SerializeField]
        private Transform _sweetsPlace;

        private Action<Bird> _sweetFlought = (Bird a) => { };

        private List<Sweet> _sweets = new List<Sweet>();

        /// <summary>
        /// This value is static, so it is shared by every instance. Gift.FlyDown reads it through
        /// Order, so Init must run first or the order is 0.
        /// </summary>
        private static int _order;

        private BirdsConfig _config;

        public static int Order
        {
            get { return _order; }
        }

        [Dependency]
        public UiController UiController { get; set; }

        public Action<Bird> SweetFlought
        {
            get { return _sweetFlought; }
            set { _sweetFlought = value; }
        }

        public void Init()
        {
            _order = _sweetsPlace.GetComponent<Canvas>().sortingOrder;
        }

        public void UpdateConfig(BirdsConfig config)
        {
            _config = config;
        }

        public void SendSweet(Bird bird)
        {
            var sweet = Instantiate(_sweetPrefab, _sweetsPlace, false);
            sweet.Init(bird, _config);
            sweet.FlightCompleted += OnFlightCompleted;
            sweet.name = string.Format("Sweet_{0}", bird.Color);
            _sweets.Add(sweet);
        }

        public void UpdateSweets(BirdsConfig config)
        {
            foreach (var sweet in _sweets)
            {
                sweet.UpdateSweet(config);
            }
        }

        public void PauseSweets(bool isPaused)
        {
            foreach (var sweet in _sweets)
            {
                if (sweet != null)
                {
                    sweet.Pause(isPaused);
                }
            }
        }

        /// <summary>
        /// Listeners are told about the bird before the sweet is unsubscribed and destroyed.
        /// </summary>
        private void OnFlightCompleted(Sweet sweet)
        {
            _sweetFlought.Invoke(sweet.Bird);

            _sweets.Remove(sweet);
            DestroySweet(sweet);
        }

        private void ClearSweets()
        {
            foreach (var sweet in _sweets)
            {
                DestroySweet(sweet);
            }

            _sweets.Clear();
        }

        private void DestroySweet(Sweet sweet)
        {
            sweet.FlightCompleted -= OnFlightCompleted;
            Destroy(sweet.gameObject);
        }

        private void OnDestroy()
        {
            ClearSweets();
        }
    }
}
