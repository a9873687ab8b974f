/*
 * One packet of the price list, read from and written to the same six JSON fields, so the payments
 * list passes on what the data file holds. The parameterless constructor leaves every field at its
 * default.
 */
namespace OFPayments
{
    /// <summary>
    /// A shop packet: count is credited to money1 for kind "coin" and to money2 for kind "gem".
    /// </summary>
    public class OFPrice
    {
        public string packet;
        public float price;
        public int count;
        public string kind;
        public int extra_percent;
        public string flag;

        public OFPrice()
        {
        }

        public OFPrice(JSON json)
        {
            packet = json.ToString("packet");
            price = json.ToFloat("price");
            count = json.ToInt("count");
            kind = json.ToString("kind");
            extra_percent = json.ToInt("extra_percent");
            // Crediting reads only packet, kind and count; price, extra_percent and flag travel to
            // the client through ToJSON.
            flag = json.ToString("flag");
        }

        public JSON ToJSON()
        {
            var json = new JSON();
            json.fields.Add("packet", packet);
            json.fields.Add("price", price);
            json.fields.Add("count", count);
            json.fields.Add("kind", kind);
            json.fields.Add("extra_percent", extra_percent);
            json.fields.Add("flag", flag);
            return json;
        }
    }
}
