using System;

namespace OFPayments
{
    /// <summary>
    /// The price list from the data file, and the crediting of a paid packet.
    /// </summary>
    public class OFPayments
    {
        static OFPrice[] GetPrices()
        {
            return Array.ConvertAll(OFGameSettings.Data.ToArray<JSON>("payments"), json => new OFPrice(json));
        }

        public static JSON GetPaymentsJSON()
        {
            var json = new JSON();
            json.fields.Add("payments", Array.ConvertAll(GetPrices(), price => price.ToJSON()));
            return json;
        }

        /// <summary>
        /// Credits the packet named by purchase; an unknown packet credits nothing.
        /// </summary>
        public static void GoogleProcess(string purchase, ref OFPlayer player)
        {
            var price = Array.Find(GetPrices(), p => p.packet == purchase);
            if (price == null)
                return;
            if (price.kind == "coin")
                player.money1 += price.count;
            else if (price.kind == "gem")
                player.money2 += price.count;
        }
    }
}
