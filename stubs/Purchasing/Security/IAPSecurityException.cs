// Stand-in for Unity IAP's receipt validation namespace, which the game only imports; nothing uses this type.
namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : System.Exception
    {
    }
}
