/*
 * Connects the shop dialog to the server and the app store. OpenShopDialog fetches the full price
 * list and keeps the packets of the dialog's kind; Buy reaches the server only after the store
 * reports payment, then refreshes the player from the server's answer.
 */
using System.Collections.Generic;

/// <summary>
/// The shop: lists the packets from payments/list, and buys one through the app store; only a paid
/// answer from the store reaches payments/google_process.
/// </summary>
public static class PriceManager
{
    public static void OpenShopDialog(EBuyDialogType type)
    {
        // Every type other than coins maps to gems.
        string kind = type == EBuyDialogType.coins ? "coin" : "gem";
        GameServer.current.Request("payments/list", "POST", null, delegate(RequestData result)
        {
            var packets = new List<JSON>();
            // Packets keep the order the server sends them in.
            foreach (JSON price in result.Result.ToArray<JSON>("payments"))
            {
                if (price.ToString("kind") == kind)
                    packets.Add(price);
            }
            DialogManager.ShowDialog(EDialogType.ShopDialog, new Dictionary<string, object>() { { "type", type }, { "packets", packets.ToArray() } });
        });
    }

    public static void Buy(string packet_name)
    {
        AppStore.Purchase(packet_name, delegate(bool paid)
        {
            if (!paid)
                return;
            var param = new Dictionary<string, object>() { { "purchase", packet_name } };
            GameServer.current.Request("payments/google_process", "POST", param, delegate(RequestData result)
            {
                // An answer without a player changes nothing on the client.
                if (result.Result.fields.ContainsKey("player"))
                    Player.UpdatePlayer(result.Result.ToJSON("player"));
            });
        });
    }
}
