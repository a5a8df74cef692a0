/*
 * Fills the start logo with a picture and a hint from StartLogoConfig and moves its slider with the
 * scene load progress (0..1) pushed into Progress.
 */
using DRARITEC.Generic.Extensions;
using MyBear.UI;
using MyBear.UI.View;
using UniRx;
using UnityDI;
using UnityUi.Localization;

namespace MyBear.Ui
{
    public class StartLogoController
    {
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        public Subject<float> Progress { get; } = new Subject<float>();

        public void Init(StartLogoView view)
        {
            var config = ConfigProviderProxy.ConfigProvider.StartLogoConfig;
            if (config.Images.Count > 0)
                view.Image.sprite = config.Images.RandomElement();
            if (config.Hints.Count > 0)
                view.Hint.text = Localization.Get(config.Hints.RandomElement());
            view.Slider.value = 0;
            Progress.Subscribe(p => view.Slider.value = p).AddTo(view);
        }
    }
}
