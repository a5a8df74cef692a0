/*
 * Drives a global shader colour and a multiply-or-normal keyword pair that together set the
 * scene's time-of-day tint. In edit mode, Update pushes the test colour straight to the shader
 * every frame. In play mode, the ChangeTimeOfDay methods pick a configured entry and start a
 * coroutine that lerps the global colour from the previous entry's colour to the new one over
 * _TweenTime. Start must run before any change, since it creates the placeholder current entry
 * that the first tween starts from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is needed so that Update runs in the editor and the test colour shows without entering play
/// mode.
/// </summary>
[ExecuteInEditMode]
public class NightTimeController : MonoBehaviour
{
    [Header("Настройки для тестов:")]
    [SerializeField] private Color _DayColor;
    [SerializeField] private bool _Multiply;

    [Header("Настройки цвета: утро/ночь")]
    [SerializeField] private TimeOfDayColorParameters[] _TimeOfDayColorParameters;

    private TimeOfDayColorParameters CurrentTimeOfDay;
    
    [SerializeField] private float _TweenTime = 2;

    /// <summary>
    /// Holds the running tween, or null once it has finished, so that a new change can stop it.
    /// </summary>
    private Coroutine _tween;

    private void Start()
    {
        Debug.Log("Change of time has started");

        CurrentTimeOfDay = new TimeOfDayColorParameters();
        CurrentTimeOfDay.Name = "null";
        // White with zero alpha is the colour the first play-mode tween starts from.
        CurrentTimeOfDay.DayColor = new Color(1, 1, 1, 0);
        CurrentTimeOfDay.Daytime = TimeOfDayColorParameters.DaytimeType.day;
    }

    void OnDisable()
    {
        Shader.DisableKeyword("COLOR_MULTIPLY");
        Shader.DisableKeyword("COLOR_NORMAL");
    }

    private void Update()
    {
        if(!Application.isPlaying)
        {
            ChangeColorOfShaders(_DayColor, _Multiply);
        }
    }

    public void ChangeTimeOfDayByName(string name)
    {
        // Every matching entry is applied in turn, so with duplicate names the last match ends up
        // current and its tween is the one left running.
        foreach (var TimeOfDay in _TimeOfDayColorParameters)
        {
            if(TimeOfDay.Name == name)
            {
                ChangeTimeOfDay(TimeOfDay);
            }
        }
    }

    public void ChangeTimeOfDayByType(TimeOfDayColorParameters.DaytimeType daytime = TimeOfDayColorParameters.DaytimeType.day)
    {
        foreach (var TimeOfDay in _TimeOfDayColorParameters)
        {
            if (TimeOfDay.Daytime == daytime)
            {
                ChangeTimeOfDay(TimeOfDay);
            }
        }
    }

    public void ChangeTimeOfDay(TimeOfDayColorParameters TimeOfDay)
    {
        ChangeColorOfShaders(TimeOfDay.DayColor, TimeOfDay.DayColorMultiply, true, _TweenTime, CurrentTimeOfDay.DayColor);

        CurrentTimeOfDay = TimeOfDay;

        Debug.Log(CurrentTimeOfDay.Name);
    }

    private void ChangeColorOfShaders(Color DayColor, bool Multiply, bool Tween = false, float time = 2, Color CurrentColor = default)
    {
        if (Multiply)
        {
            Shader.EnableKeyword("COLOR_MULTIPLY");
            Shader.DisableKeyword("COLOR_NORMAL");
        }
        else
        {
            Shader.EnableKeyword("COLOR_NORMAL");
            Shader.DisableKeyword("COLOR_MULTIPLY");
        }

        if (!Application.isPlaying)
        {
            Shader.SetGlobalColor("_ColorToApply", DayColor);
        }
        else
        {
            // A tween still running is stopped, and the new one goes on from the colour it reached.
            if (_tween != null)
            {
                StopCoroutine(_tween);
                CurrentColor = Shader.GetGlobalColor("_ColorToApply");
            }
            _tween = StartCoroutine(TweenShaderColor(CurrentColor, DayColor, time));
        }
    }

    private IEnumerator TweenShaderColor(Color CurrentColor, Color NewColor, float time)
    {
        //количество циклов по сути это количество математических вычислений за один цикл
        float TimesOfAStep = time / Time.fixedDeltaTime;
        // With a time of 2 and a fixedDeltaTime of 0.02 this gives about 100 steps, one per
        // physics step, with the lerp position rising by 0.01 each step.
        for (int i = 0; i <= TimesOfAStep; i++)
        {
            //позиция линейной интерполяции в процессе каждого цикла
            float lerpPosition = i * Time.fixedDeltaTime / time;
            //линейно интерполируем (лерпим) значения в ходе анимации
            Shader.SetGlobalColor("_ColorToApply", Color.Lerp(CurrentColor, NewColor, lerpPosition));
            //заставляем подождать до фиксированного апдейта
            yield return new WaitForFixedUpdate();
        }
        // Setting the target directly guarantees the exact final colour, even if rounding drops
        // the last step.
        Shader.SetGlobalColor("_ColorToApply", NewColor);
        _tween = null;
    }
}
