/*
 * Decides whether an item dropped on the character's mouth gets eaten. Accept looks up the eatable
 * config entry whose Id matches the item. It refuses the item, setting the "NotHungry" animator
 * flag on the parent CharacterAnimationController, when it would have no use: plain food while
 * hunger is full, a growth or youth potion at the age limit, an energy potion at full fatigue, or
 * a mega potion when the potion parameters already sum to 500. Otherwise it sets "Eating" and lets
 * the base class accept it. _controller is looked up in Start, so Accept relies on Start having
 * run.
 */
using System.Linq;
using Animation.Character;
using MyBear.Enums;
using UnityDI;

namespace InteractiveSlot
{
    public class MouthSlot : SlotAcceptor
    {
        [Dependency]
        public MyBear.GameState.GameStateProvider GameStateProvider { get; set; }


        private CharacterAnimationController _controller;
        
        [Dependency]
        public MyBear.UI.ConfigProviderProxy ConfigProviderProxy { get; set; }

        private void Start()
        {
            _controller = GetComponentInParent<CharacterAnimationController>();
        }

        public override bool Accept(IAcceptable acceptable)
        {
            // First throws if no eatable entry has this Id, so every acceptable item must be
            // listed in the eatables config.
            var eatable = ConfigProviderProxy.ConfigProvider.EatablesConfig.Eatables.First(x => x.Id == acceptable.Id);

            // Only non-potion food is refused for fullness. Potions skip this check and are
            // handled by the checks below.
            if (GameStateProvider.GameState.CharacterParams.Hunger.Value >= 100 && eatable.Potion == PotionEnum.None)
            {
                _controller.Handler["NotHungry"] = true;
                return false;
            }
            // A growth potion at AgeMax or a youth potion at AgeMin is refused.
            if ((eatable.Potion == PotionEnum.GrowthPotion && GameStateProvider.Age == AgeController.AgeMax)
                || (eatable.Potion == PotionEnum.YouthPotion && GameStateProvider.Age == AgeController.AgeMin))
            {
                _controller.Handler["NotHungry"] = true;
                return false;
            }
            if (eatable.Potion == PotionEnum.EnergyPotion && GameStateProvider.Fatigue.Value >= 100)
            {
                _controller.Handler["NotHungry"] = true;
                return false;
            }
            if (eatable.Potion == PotionEnum.MegaPotion && GameStateProvider.PotionParamsSum >= 500)
            {
                _controller.Handler["NotHungry"] = true;
                return false;
            }

            // The flag is set before the base Accept notifies the item.
            _controller.Handler["Eating"] = true;
            return base.Accept(acceptable);
        }
    }
}
