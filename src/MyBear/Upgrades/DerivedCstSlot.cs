/*
 * Subclass of CustomizationItemSlot that adds no members, so it behaves exactly like its base.
 */
namespace MyBear.Upgrades {
    public class DerivedCstSlot : CustomizationItemSlot {
    }
}
