// Stand-in for the Easy Movie Texture video player (MediaPlayerCtrl): no picture or sound. A video starts with the
// object, plays for VideoLength seconds of game time (pausing with the application), then ends and raises OnEnd.
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, PLAYING, PAUSED, END }

    internal const float VideoLength = 3f;
    public Action OnEnd;
    private MEDIAPLAYER_STATE _state;
    private float _played;
    private Texture2D _texture;

    private void Start()
    {
        _texture = new Texture2D();
        _state = MEDIAPLAYER_STATE.PLAYING;
    }

    private void Update()
    {
        if (_state != MEDIAPLAYER_STATE.PLAYING || (_played += Time.deltaTime) < VideoLength) return;
        _state = MEDIAPLAYER_STATE.END;
        OnEnd?.Invoke();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused && _state == MEDIAPLAYER_STATE.PLAYING) _state = MEDIAPLAYER_STATE.PAUSED;
        else if (!paused && _state == MEDIAPLAYER_STATE.PAUSED) _state = MEDIAPLAYER_STATE.PLAYING;
    }

    public MEDIAPLAYER_STATE GetCurrentState() { return _state; }

    public Texture2D GetVideoTexture() { return _texture; }
}
