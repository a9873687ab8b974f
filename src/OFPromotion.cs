/*
 * Builds a promotion command for a fixed coin packet and appends it to the response, at most once
 * per stored-timestamp window. CheckPromotion takes the response JSON by reference, writes the
 * command into it and saves the new timestamp to PlayerPrefs.
 */
using System;
using UnityEngine;
using OFPayments;

public class OFPromotion
{
    public static void CheckPromotion(ref JSON json)
    {
        if (PlayerPrefs.HasKey("LAST_PROMOTION"))
        {
            // The stored value is the DateTime.ToBinary result that the end of this method writes
            // as a decimal string.
            var date = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LAST_PROMOTION")));
            var delta = date.Subtract(DateTime.Now);
            var hours = Mathf.Abs(delta.Hours);
            // Only the hours component of the difference is tested, not the total hours: a 3h20m
            // gap returns early, while a 20m gap falls through and shows the promotion.
            if (hours > 1 && hours < 12)
            {
                return;
            }
        }

        var command = new OFCommand("ShowSinglePromotionWindow");
        command.AddParameter("packet_name", "money_2_first");
        OFPrice price = new OFPrice();
        price.packet = "money_2_first";
        price.price = 1.99f;
        price.count = 50000;
        price.kind = "coin";
        price.extra_percent = 0;
        price.flag = string.Empty;

        command.AddParameter("price", price.ToJSON());

        json.fields.Add("commands", new JSON[] { command.ToJSON() });
        PlayerPrefs.SetString("LAST_PROMOTION", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.Save();
    }
}
