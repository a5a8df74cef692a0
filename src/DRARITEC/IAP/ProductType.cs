/*
 * Product kinds: consumable, non-consumable and five subscription lengths, from one week to one
 * year.
 */
namespace DRARITEC.IAP
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription1Week,
		Subscription1Month,
		Subscription3Months,
		Subscription6Months,
		Subscription1Year
	}
}
