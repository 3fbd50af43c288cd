// Stands in for the BSGameSdk channel SDK (bilibili and ShareJoy): it reaches no channel, so nothing is reported and nothing is paid.
public static class BSGameSdk
{
    // Would tell the channel which server and role the player entered: nothing is sent.
    public static void notifyZone(string server_id, string server_name, string role_id, string role_name)
    {
    }

    // Would open the channel's payment: no payment is made and no answer comes, so the purchase stays unpaid.
    public static void pay(int account, string bsGameName, string roleName, string serverId, int price, int point,
                           string out_trade_no, string productName, string sku, string sid)
    {
    }
}
