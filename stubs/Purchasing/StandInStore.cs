// Stand-in for the phone's billing service behind Unity IAP: it declines every payment unless a test says otherwise.
namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        private static bool _payNext;

        // Tests only: the next purchase is answered paid.
        public static void PayNextPurchase()
        {
            _payNext = true;
        }

        internal static bool TakePayment()
        {
            bool paid = _payNext;
            _payNext = false;
            return paid;
        }
    }
}
