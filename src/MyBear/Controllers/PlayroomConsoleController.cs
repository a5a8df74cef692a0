/*
 * Cycles the playroom console's front sprite through the configured ConsoleImages while a console
 * is assigned. Assigning a console restarts the cycle from image 0, and assigning null or a
 * destroyed object stops it.
 */
using System;
using DRARITEC.Generic.Extensions;
using MyBear.Config;
using MyBear.Environment;
using MyBear.UI;
using UniRx;
using UnityEngine;
using Dependency = UnityDI.Dependency;

namespace MyBear.Controllers
{
    public class PlayroomConsoleController  : Game.DependencyObject
    {

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        public PlayroomConsole PlayroomConsole
        {
            get { return _console; }    
            set
            {
                _console = value;
                // Unity's object bool check is false for both null and destroyed consoles.
                if (_console)
                {
                    StartTimer();
                }
                else
                {
                    StopTimer();
                }
            }
        }

        /// <summary>
        /// Re-read from ConfigProviderProxy on every access rather than cached.
        /// </summary>
        private global::Config.MyBearConfig.PlayRoom _config => ConfigProviderProxy.ConfigProvider.EnviromentConfig.PlayRoom;

        private PlayroomConsole _console;

        IDisposable _timer;
        int _index;
        
        private void StartTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }

            _index = 0;
            SetImage();
            // Each timer completion runs ChangeSprite, then Repeat resubscribes, giving one change
            // per ConsoleImageChangeInterval seconds.
            _timer = Observable.Timer(TimeSpan.FromSeconds(_config.ConsoleImageChangeInterval))
                .DoOnCompleted(ChangeSprite)
                .Repeat()
                .Subscribe();
        }

        private void ChangeSprite()
        {
            // Wraps around: with three images the index runs 0, 1, 2, 0.
            _index = _index == _config.ConsoleImages.Count - 1 ? 0 : _index + 1;
            SetImage();
        }

        private void SetImage()
        {
            _console.SpriteRendererFront.sprite = _config.ConsoleImages[_index];
        }

        private void StopTimer()
        {
            if (_timer == null)
            {
                return;
            }
            _timer.Dispose();
            _timer = null;
        }
    }
}
