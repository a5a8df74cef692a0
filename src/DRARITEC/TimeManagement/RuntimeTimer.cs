/*
 * Schedules actions to run once at or after a given time, using CurrentTimeProvider as its clock.
 * It has no frame loop of its own: something must call Update each frame (TimerUpdater does), and
 * an action runs only on the first Update after its due time has passed.
 */
using System;
using System.Collections.Generic;
using DRARITEC.TimeManagement;
using MyBear.Game;
using UnityDI;
using UnityEngine;
using UnityEngine.Networking;
using SceneObject = UnityDI.SceneObjectBinding.SceneObject;

namespace DRARITEC.TimeManagement
{
    public class RuntimeTimer : DependencyObject, IRuntimeTimer
    {
        [Dependency] public CurrentTimeProvider CurrentTimeProvider { get; set; }

        /// <summary>
        /// Keyed by delegate, so scheduling the same Action again replaces its due time rather than
        /// adding a second timer; separately created lambdas are separate keys.
        /// </summary>
        private readonly Dictionary<Action, DateTime> _runtimeTimersDic = new Dictionary<Action, DateTime>();

        public void Invoke(Action action, float delay)
        {
            _runtimeTimersDic[action] = CurrentTimeProvider.CurrentTimeUtc.AddSeconds(delay);
        }

        public void Invoke(Action action, DateTime endDateTime)
        {
            _runtimeTimersDic[action] = endDateTime;
        }

        public void Cancel(Action action)
        {
            if (_runtimeTimersDic.ContainsKey(action))
            {
                _runtimeTimersDic.Remove(action);
            }
        }

        public void Update()
        {
            ProcessRuntimeTimers();
        }

        private void ProcessRuntimeTimers()
        {
            DateTime currentTime = CurrentTimeProvider.CurrentTimeUtc;
            var dueActions = new List<Action>();
            foreach (KeyValuePair<Action, DateTime> timer in _runtimeTimersDic)
            {
                // Strictly earlier than now, so an action due exactly at this instant waits for
                // the next Update.
                if (timer.Value < currentTime)
                {
                    dueActions.Add(timer.Key);
                }
            }
            // Due actions are collected first because removing from the dictionary while
            // enumerating it would throw. Each entry is removed before its callback runs, so a
            // callback that reschedules itself keeps its new entry.
            foreach (Action action in dueActions)
            {
                if (_runtimeTimersDic.ContainsKey(action))
                {
                    _runtimeTimersDic.Remove(action);
                }
                action.Invoke();
            }
        }
    }
}
