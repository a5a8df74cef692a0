/*
 * Randomly shifts two global shader distortion amounts during a run and holds still while the
 * RunnerController reports a pause. Start seeds the shader values and turns the limits and dead
 * zones into magnitudes. Once the wait has passed and no transition is running, Update picks a
 * signed target per axis outside the dead zone and starts a coroutine that lerps toward it across
 * fixed updates. The pause flag, set from the IsPauseGame event, freezes the timer and makes any
 * running transition stop where it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyBear.Runner;

public class RunnerDistortionController : MonoBehaviour
{
    [SerializeField] [Range(-0.01f, 0.01f)] private float StartdistortX;
    [SerializeField] [Range(-0.01f, 0.01f)] private float StartdistortY;
    [Space]
    [SerializeField] private RunnerController _rc;
    private bool _GameOnPause;
    [SerializeField] private float _FirstChangeDistortionIn = 8;
    [Space]
    [Header("Время смены дисторшна:")]
    [Tooltip("Время складывается из времени ожидания начала смены + время самой смены дисторшны")]
    [SerializeField] private float _ChangeDistiortionDirectionInterval = 5;
    /// <summary>
    /// The wait Update actually uses: _FirstChangeDistortionIn before the first change, then the
    /// interval plus the change time.
    /// </summary>
    private float changeDistiortionDirectionInterval = 5;
    [SerializeField] private float _ChangeDistiortionTime = 1;
    [Space]
    [Header("Максимальный дисторшн по вертикальной и горизонтальным осям:")]
    [SerializeField] private Vector2 _HorizontalDistortionLimits = new Vector2(-0.02f, 0.02f);
    [SerializeField] private Vector2 _VerticalDistortionLimits = new Vector2(-0.03f, 0.03f);
    [Space]
    [Header("Мёртвая зона дисторшна:")]
    [SerializeField] private Vector2 _DeadzoneHorizontalDistortion = new Vector2(-0.005f, 0.005f);
    [SerializeField] private Vector2 _DeadzoneVerticalDistortion = new Vector2(-0.005f, 0.005f);
    [Space]
    [SerializeField] [Range(0, 1)] private float _HorisontalLeftProbability = 0.5f;
    [SerializeField] [Range(0, 1)] private float _VerticalUpProbability = 0.2f;

    private bool _TransitionFinished = true;

    private float _timer;

    private float _HorisontalDistortionTarget;
    private float _VerticalDistortionTarget;

    void Start()
    {
        Shader.SetGlobalFloat("distortionAmountX", StartdistortX);
        Shader.SetGlobalFloat("distortionAmountY", StartdistortY);

        changeDistiortionDirectionInterval = _FirstChangeDistortionIn;

        // Taking magnitudes lets Update build each side's range from positive numbers and apply
        // the sign afterwards.
        _DeadzoneHorizontalDistortion = AbsVector2(_DeadzoneHorizontalDistortion);
        _DeadzoneVerticalDistortion = AbsVector2(_DeadzoneVerticalDistortion);

        _HorizontalDistortionLimits = AbsVector2(_HorizontalDistortionLimits);
        _VerticalDistortionLimits = AbsVector2(_VerticalDistortionLimits);

        // Capping each dead zone at its limit keeps the low end of every Random.Range at or below
        // the high end; for example, a dead zone of 0.05 against a limit of 0.02 becomes 0.02.
        _DeadzoneHorizontalDistortion = ReturnMinimumByAxis(_DeadzoneHorizontalDistortion, _HorizontalDistortionLimits);
        _DeadzoneVerticalDistortion = ReturnMinimumByAxis(_DeadzoneVerticalDistortion, _VerticalDistortionLimits);

        print("deadzone x: " + _DeadzoneHorizontalDistortion.x + "   deadzone y: " + _DeadzoneHorizontalDistortion.y);
        print("limits X: " + _HorizontalDistortionLimits.x);
    }

    void Update()
    {
        if (!_GameOnPause)
        {
            _timer += Time.deltaTime;

            if (_timer >= changeDistiortionDirectionInterval && _TransitionFinished)
            {
                //сначала определяем, будет ли это положительное или отрицательное значение
                if (ReturnRandomBool(_HorisontalLeftProbability))
                {
                    // A true result gives a positive target between the dead zone and the limit,
                    // 0.005 to 0.02 with the defaults; otherwise the target is drawn from -0.005
                    // to -0.02.
                    _HorisontalDistortionTarget = Random.Range(_DeadzoneHorizontalDistortion.y, _HorizontalDistortionLimits.y);
                }
                else
                {
                    _HorisontalDistortionTarget = Random.Range(_DeadzoneHorizontalDistortion.x, _HorizontalDistortionLimits.x) * -1;
                }

                print("Horisontal random: " + _HorisontalDistortionTarget);

                if (ReturnRandomBool(_VerticalUpProbability))
                {
                    _VerticalDistortionTarget = Random.Range(_DeadzoneVerticalDistortion.y, _VerticalDistortionLimits.y);
                }
                else
                {
                    _VerticalDistortionTarget = Random.Range(_DeadzoneVerticalDistortion.x, _VerticalDistortionLimits.x) * -1;
                }

                print("vertical random: " + _VerticalDistortionTarget);

                StartCoroutine(ChangeDistortion(_ChangeDistiortionTime));

                // The timer restarts when the transition starts, so adding the change time leaves
                // a full interval of rest after the movement: 5 plus 1 gives 6.
                changeDistiortionDirectionInterval = _ChangeDistiortionDirectionInterval + _ChangeDistiortionTime;
                _timer = 0;
            }
        }
        else
        {
            // While the game is paused, the wait starts over and the busy flag is cleared, so a
            // new change can begin once the pause ends.
            _timer = 0;
            _TransitionFinished = true;
            StopCoroutine(ChangeDistortion(_ChangeDistiortionTime));
        }
    }

    private Vector2 AbsVector2 (Vector2 vector)
    {
        return new Vector2(Mathf.Abs(vector.x), Mathf.Abs(vector.y));
    }

    private Vector2 ReturnMinimumByAxis (Vector2 vector, Vector2 another_vector)
    {
        return new Vector2(Mathf.Min(vector.x, another_vector.x), Mathf.Min(vector.y, another_vector.y));
    }

    /// <summary>
    /// Random.Range with ints returns 0 to 99, and the result is true when that value is at most
    /// probability*100; a probability of 0.2 gives true for 0 to 20, which is 21 of 100 draws.
    /// </summary>
    private bool ReturnRandomBool (float probability)
    {
        int _rangeFrom = 0;
        int _rangeTo = 100;

        bool _RandomPosOrNeg = true;

        if (Random.Range(_rangeFrom, _rangeTo) > probability * 100)
        {
            _RandomPosOrNeg = false;
        }

        return _RandomPosOrNeg;
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the pause handler attached only
        // while this component is enabled; _rc must be set.
        _rc.IsPauseGame += SetPause;

        Shader.DisableKeyword("DISTORTION_OFF");
        Shader.EnableKeyword("DISTORTION_ON");
    }

    private void OnDisable()
    {
        _rc.IsPauseGame -= SetPause;

        Shader.DisableKeyword("DISTORTION_ON");
        Shader.EnableKeyword("DISTORTION_OFF");
    }

    /// <summary>
    /// Each run marks the controller busy, so Update will not start an overlapping transition.
    /// </summary>
    IEnumerator ChangeDistortion(float time = 1)
    {
        _TransitionFinished = false;
        print("Starting to distort: " + _TransitionFinished);
        //количество циклов по сути это количество математических вычислений за один цикл
        float TimesOfAStep = time / Time.fixedDeltaTime;

        //получаем текущие значения искажений из шейдерра
        float _HorisontalDistortionCurrent = Shader.GetGlobalFloat("distortionAmountX");
        float _VerticalDistortionCurrent = Shader.GetGlobalFloat("distortionAmountY");

        //выполняем цикл для твина величин дисторшна
        for (int i = 0; i < TimesOfAStep; i++)
        {
            // A pause ends the transition early and leaves the shader at whatever intermediate
            // values it had reached.
            if (_GameOnPause)
            {
                _TransitionFinished = true;
                yield break;
            }

            //позиция линейной интерполяции в процессе каждого цикла
            float lerpPosition = i * Time.fixedDeltaTime / time;
            //линейно интерполируем (лерпим) величины в ходе анимации
            Shader.SetGlobalFloat("distortionAmountX", Mathf.Lerp(_HorisontalDistortionCurrent, _HorisontalDistortionTarget, lerpPosition));
            Shader.SetGlobalFloat("distortionAmountY", Mathf.Lerp(_VerticalDistortionCurrent, _VerticalDistortionTarget, lerpPosition));
            //заставляем подождать до фиксированного апдейта
            yield return new WaitForFixedUpdate();
        }

        // There is no final snap here, so the values stop at the last lerp step, about 0.98 of the
        // way with a time of 1 and a fixedDeltaTime of 0.02; the next transition starts from
        // there.
        _TransitionFinished = true;
    }

    /// <summary>
    /// Handler for RunnerController.IsPauseGame; it only stores the flag, which Update and the
    /// running coroutine read.
    /// </summary>
    private void SetPause(bool isPause)
    {
        if (isPause)
        {
            print("it is pause now!");
            _GameOnPause = true;
        }
        else
        {
            print("heeeeloooooo it's not a pause");
            _GameOnPause = false;
        }
    }
}
