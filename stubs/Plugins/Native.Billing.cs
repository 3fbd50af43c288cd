// Stands in for the in-app billing of the device plug-in TELRELIN.Native: it answers unpaid; only a test's own AddPurchase call makes a purchase.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace TELRELIN
{
    public static partial class Native
    {
        class Purchase
        {
            public string pJson;
            public string pSignature;
            public string pToken;
        }

        // Purchases made and not yet confirmed; only AddPurchase adds to it.
        static List<Purchase> m_Purchases = new List<Purchase>();

        // For tests only: a purchase as the store reports it, its JSON (productId, purchaseToken) and signature.
        public static void AddPurchase(string pJson, string pSignature)
        {
            string token = null;
            using (JsonDocument doc = JsonDocument.Parse(pJson))
            {
                JsonElement element;
                if (doc.RootElement.TryGetProperty("purchaseToken", out element))
                {
                    token = element.GetString();
                }
            }
            m_Purchases.Add(new Purchase() { pJson = pJson, pSignature = pSignature, pToken = token });
        }

        // Answers objName.method with the purchases not yet confirmed, "json;signature;" each (empty when there are none).
        public static void RequestProduct(string objName, string method)
        {
            StringBuilder answer = new StringBuilder();
            foreach (Purchase purchase in m_Purchases)
            {
                answer.Append(purchase.pJson).Append(';').Append(purchase.pSignature).Append(';');
            }
            Answer(objName, method, answer.ToString());
        }

        // Would open the store's payment for sku: no payment can be made, so the purchase is cancelled and no answer comes.
        public static void AskToBuy(string sku, string objName, string method)
        {
        }

        // The server has credited these purchases: they are consumed.
        public static void AskToConfirm(string[] tokens)
        {
            m_Purchases.RemoveAll(purchase => System.Array.IndexOf(tokens, purchase.pToken) >= 0);
        }

        // Would open the channel's payment: no payment can be made, so it answers "failed".
        public static void UCBilling(string objName, string method, string price, string payTitle, string point,
                                     string tradeNo, string productName, string info)
        {
            Answer(objName, method, "failed");
        }
    }
}
