/*
 * Create returns a new ProductImageDAL on every call, with nothing cached.
 */
namespace Pellarex.EstroAF.Core
{
	public class ProductImageDALFactory
	{
		public static IProductImageDAL Create()
		{
			return new ProductImageDAL();
		}
	}
}
