/*
 * A purity parameter that refuses to drop while the environment is the bath.
 */
namespace MyBear.Character
{
    using Enums;
    using Newtonsoft.Json;
    using UnityDI;

    [ConfigParametr]
    public class Purity : Parametr
    {
        [Dependency, JsonIgnore]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        protected override void OnNext(float delta)
        {
            // Only decreases are dropped in the bath; increases still reach the base clamp.
            if (EnvironmentStateController.CurrentState == EnviromentEnum.Bath && delta < 0)
                return;

            base.OnNext(delta);
        }
    }
}
