// Stand-in for Unity IAP: a store product, as the purchase events hand it over.
namespace UnityEngine.Purchasing
{
    public class Product
    {
    }
}
