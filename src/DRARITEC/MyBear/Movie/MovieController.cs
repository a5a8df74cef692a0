/*
 * Plays the intro movie in two stages and records that it has been shown. ShowMovie turns on the
 * rocket movie and waits for the rocket controller's MovieEnd event. That handler hides the rocket
 * movie, starts three follow-up animations with one trigger key, and waits for the Kesha
 * controller to finish before fading out. The caller's action runs, and the "shown" flag is
 * written to PlayerPrefs and game state, only inside the fade callback, so a movie that is cut
 * short plays again on the next launch.
 */
using System;
using MyBear.Extension;
using MyBear.GameState;
using MyBear.Ui;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.MyBear.Movie
{
    public class MovieController : SceneObject
    {
        [SerializeField]
        private GameObject _movie;
        [SerializeField]
        private GameObject _playRoomMovie;
        [SerializeField]
        private RocketAnimationController _controller;
        [SerializeField]
        private KeshaMovieAnimationController _keshaMovieAnimationController;
	    [SerializeField]
	    private TsypaAnimationController _tsypaAnimationController;
        [SerializeField]
        private DebrisAnimationController _debris;
        [SerializeField]
        private MovieFader _movieFader;
        [SerializeField]
        private GameObject _particles;

        private Action _action;

        public const string MovieKey = "Movie";
        public const string StartAnimKey = "Start_game";

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        [Dependency]
        public UiController UiController { get; set; }

        private void Start()
        {
            // The key is written only at the end of the fade, so its presence means the movie
            // completed in an earlier session and the play-room movie is hidden at startup.
            if (PlayerPrefs.HasKey(MovieKey))
            {
                _playRoomMovie.SetActive(false);
            }
        }

        public void ShowMovie(Action callback)
        {
            _controller.MovieEnd += ControllerOnMovieRocketEnd;
            _movie.SetActive(true);
            // The callback is stored, not run; it fires only from the fade callback at the end of
            // the second stage.
            _action = callback;
        }

        private void ControllerOnMovieRocketEnd()
        {


            _movie.SetActive(false);
            _particles.SetActive(true);

            _debris.StartMovie(StartAnimKey);
            _tsypaAnimationController.StartMovie(StartAnimKey);
            _keshaMovieAnimationController.StartMovie(StartAnimKey);

            // Only the Kesha controller's FinishMovie decides when the sequence ends; the debris
            // and Tsypa animations are not awaited.
            _keshaMovieAnimationController.FinishMovie.Subscribe(unit =>
            {
                _movieFader.Play(() =>
                {
                    _playRoomMovie.SetActive(false);
                    UiController.ShowAll();
                    _action.SafeInvoke();

                    PlayerPrefs.SetInt(MovieKey, 1);
                    GameStateProvider.GameState.MovieShown = true;
                });
            });
        }
    }
}
