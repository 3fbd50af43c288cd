// Stands in for the in-app billing of the device plug-in TELRELIN.Native: it answers unpaid.
namespace TELRELIN
{
    public static partial class Native
    {
        // Answers objName.method with the purchases not yet confirmed, "json;signature;" each: no purchase is ever made, so it is empty.
        public static void RequestProduct(string objName, string method)
        {
            Answer(objName, method, string.Empty);
        }

        // Would open the store's payment for sku: no payment can be made, so the purchase is cancelled and no answer comes.
        // The log says that the store was asked.
        public static void AskToBuy(string sku, string objName, string method)
        {
            UnityEngine.Debug.Log("[billing] AskToBuy " + sku + ": no payment can be made");
        }

        // Would consume the purchases the server has credited: none is ever made.
        public static void AskToConfirm(string[] tokens)
        {
        }

        // Would open the channel's payment: no payment can be made, so it answers "failed".
        public static void UCBilling(string objName, string method, string price, string payTitle, string point,
                                     string tradeNo, string productName, string info)
        {
            Answer(objName, method, "failed");
        }
    }
}
