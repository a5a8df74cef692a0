/*
 * Describes one store product for IIAPManager.Init: its store id and its kind.
 */
namespace DRARITEC.IAP
{
	public class ProductInfo
	{
		public readonly string Id;
		public readonly ProductType ProductType;

		public ProductInfo(string id, ProductType productType)
		{
			Id = id;
			ProductType = productType;
		}
	}
}
