// Stand-in for Unity IAP's codeless IAP button: buys productId through the billing stand-in and reports the answer in a later frame.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();
        public UnityEvent<Product, PurchaseFailureReason> onPurchaseFailed = new UnityEvent<Product, PurchaseFailureReason>();

        // What the button's click calls.
        public void PurchaseProduct()
        {
            Product product = new Product();
            bool paid = StandInStore.TakePayment();
            Debug.Log("Purchase of " + productId + ": " + (paid ? "paid" : "payment declined"));
            Engine.RunOnMainThread(() =>
            {
                if (paid)
                {
                    onPurchaseComplete.Invoke(product);
                }
                else
                {
                    onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }
    }
}
