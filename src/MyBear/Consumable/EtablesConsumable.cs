/*
 * Applies add and remove requests pushed through the subject to the game state's list of available
 * eatables, matching items by Id.
 */
using System.Collections.Generic;
using System.Linq;
using MyBear.Enums;
using MyBear.Eat;
using UniRx;

namespace MyBear.Consumable
{
    public class EtablesConsumable : BaseConsumable
    {
        private List<Eatable> Eatables
        {
            get { return  GameStateProvider.GameState.ItemsParams.FoodParams.AvailableEat;}
        }

        public override ISubject<IConsumable> GetSubject()
        {
            return Subject;
        }

        protected override void OnNext(IConsumable consumable)
        {
            switch (consumable.ConsumeEnum)
            {
                case ConsumeEnum.Add:
                    var addEatable = consumable.Item as Eatable;
                    // Adds the config's Eatable with the matching Id rather than the pushed
                    // instance. If no config entry matches, FirstOrDefault returns null and null
                    // is added.
                    Eatables.Add(EatablesConfig.FirstOrDefault(x => x.Id == addEatable.Id));
                    break;
                case ConsumeEnum.Remove:
                    var consumeEatable = consumable.Item as Eatable;
                    // Removes only the first stored eatable with that Id.
                    var eatable = Eatables.FirstOrDefault(x => x.Id == consumeEatable.Id);
                    Eatables.Remove(eatable);
                    break;
                // Any other ConsumeEnum value is ignored.
                default:
                    break;
            }
        }

        private List<Eatable> EatablesConfig
        {
            get
            {
                return ConfigProviderProxy.ConfigProvider.EatablesConfig.Eatables;
            }
        }
    }
}
