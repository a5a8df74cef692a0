/*
 * Switches a global shader tint between the configured day and night ColorParameter. Each switch
 * enables the COLOR_MULTIPLY or COLOR_NORMAL keyword globally and writes the _ColorToApply global
 * colour, either at once or tweened over the configured Duration. SetTimeOfDayInstantly passes a
 * duration of zero, SetTimeOfDay the config value.
 */
using DG.Tweening;
using MyBear.Config.DayNight;
using UnityDI;
using MyBear.UI;
using UnityEngine;

namespace MyBear.Sleeping
{
    public class DayNightShaderController : Game.DependencyObject
    {
        private const string ShaderColorName = "_ColorToApply";
        private const string KeyColorNormal = "COLOR_NORMAL";
        private const string KeyColorMultiply = "COLOR_MULTIPLY";

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        private DayNightShaderConfig _config => ConfigProviderProxy.ConfigProvider.DayNightShaderConfig;

        private Tweener _tweener;

        public void SetTimeOfDayInstantly(bool day)
        {
            SetTimeOfDay(day, 0f);
        }

        public void SetTimeOfDay(bool day)
        {
            SetTimeOfDay(day, _config.Duration);
        }

        private void SetTimeOfDay(bool day, float duration)
        {
            var colorParameter = GetColorParameter(day);
            ChangeColorOfShaders(colorParameter, duration);
        }

        private void ChangeColorOfShaders(ColorParameter colorParameter, float duration)
        {
            // A running colour tween is killed first so it cannot overwrite the new target after
            // this call.
            if (_tweener != null && _tweener.IsPlaying())
            {
                _tweener.Kill();
            }
            // Keywords flip immediately, even when the colour itself is tweened.
            if (colorParameter.Multiply)
            {
                Shader.EnableKeyword(KeyColorMultiply);
                Shader.DisableKeyword(KeyColorNormal);
            }
            else
            {
                Shader.EnableKeyword(KeyColorNormal);
                Shader.DisableKeyword(KeyColorMultiply);
            }
            // Only an exact zero skips the tween; any other duration animates.
            if (duration == 0f)
            {
                Shader.SetGlobalColor(ShaderColorName, colorParameter.Color);
            }
            else
            {
                _tweener = GetChangeColorTweener(colorParameter.Color, duration);
            }
        }

        private Tweener GetChangeColorTweener(Color targetColor, float duration)
        {
            // The getter reads the live global colour, so the tween starts from whatever colour is
            // set when it begins, including a partly finished earlier transition.
            return DOTween.To(
                () => Shader.GetGlobalColor(ShaderColorName),
                (color) => Shader.SetGlobalColor(ShaderColorName, color),
                targetColor,
                duration
            );
        }

        private ColorParameter GetColorParameter(bool day)
        {
            return day ? _config.ColorParameterDay : _config.ColorParameterNight;
        }
    }
}
