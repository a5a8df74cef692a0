/*
 * Moves two global shader distortion amounts toward new random targets at regular intervals. Once
 * the interval has passed and no transition is running, Update picks targets within the configured
 * limits. A coroutine then lerps from the shader's current values to the targets across fixed
 * updates and finally snaps to them. Enabling and disabling the component switches the global
 * DISTORTION_ON and DISTORTION_OFF keywords.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomizeDistortion : MonoBehaviour
{
    [SerializeField] private float _ChangeDistiortionDirectionInterval = 5;
    [SerializeField] private float _ChangeDistiortionTime = 1;

    [SerializeField] private Vector2 _HorizontalDistortionLimits = new Vector2(-3.2f, 3.2f);
    [SerializeField] private Vector2 _VerticalDistortionLimits = new Vector2(-0.85f, 0.67f); 

    private float _timer;

    private bool _TransitionFinished = true;

    private float _HorisontalDistortionTarget;
    private float _VerticalDistortionTarget;

    void Start()
    {
    }
    
    void Update()
    {
        _timer += Time.deltaTime;

        // The timer resets when a transition starts, so with the defaults a new one begins 5 s
        // after the previous one began, and that includes its 1 s of movement.
        if (_timer >= _ChangeDistiortionDirectionInterval && _TransitionFinished)
        {
            //получаем случайные величины искажения
            _HorisontalDistortionTarget = Random.Range(_HorizontalDistortionLimits.x, _HorizontalDistortionLimits.y); ;
            _VerticalDistortionTarget = Random.Range(_VerticalDistortionLimits.x, _VerticalDistortionLimits.y);

            StartCoroutine(ChangeDistortion(_ChangeDistiortionTime));

            _timer = 0;
        }
    }

    IEnumerator ChangeDistortion(float time = 1)
    {
        _TransitionFinished = false;
        //количество циклов по сути это количество математических вычислений за один цикл
        float TimesOfAStep = time / Time.fixedDeltaTime;

        //получаем текущие значения искажений из шейдерра
        float _HorisontalDistortionCurrent = Shader.GetGlobalFloat("distortionAmountX");
        // Reading the shader's values lets each transition begin wherever the last one left them.
        float _VerticalDistortionCurrent = Shader.GetGlobalFloat("distortionAmountY");

        //выполняем цикл для твина величин дисторшна
        for (int i = 0; i < TimesOfAStep; i++)
        {
            //позиция линейной интерполяции в процессе каждого цикла
            float lerpPosition = i * Time.fixedDeltaTime / time;
            //линейно интерполируем (лерпим) величины в ходе анимации
            Shader.SetGlobalFloat("distortionAmountX", Mathf.Lerp(_HorisontalDistortionCurrent, _HorisontalDistortionTarget, lerpPosition));
            Shader.SetGlobalFloat("distortionAmountY", Mathf.Lerp(_VerticalDistortionCurrent, _VerticalDistortionTarget, lerpPosition));
            //заставляем подождать до фиксированного апдейта
            yield return new WaitForFixedUpdate();
        }
        // With a time of 1 and a fixedDeltaTime of 0.02, the loop stops at a lerp position of
        // about 0.98, so this line snaps to the exact targets.
        Shader.SetGlobalFloat("distortionAmountX", _HorisontalDistortionTarget);
        Shader.SetGlobalFloat("distortionAmountY", _VerticalDistortionTarget);

        _TransitionFinished = true;
    }

    private void OnEnable()
    {
        Shader.DisableKeyword("DISTORTION_OFF");
        Shader.EnableKeyword("DISTORTION_ON");
    }

    private void OnDisable()
    {
        Shader.DisableKeyword("DISTORTION_ON");
        Shader.EnableKeyword("DISTORTION_OFF");
    }
}
