/*
 * Keeps a fixed catalog of three win-multiplier boosts in one lazily created shared instance. It
 * serializes the catalog to JSON keyed by id. A purchase deducts the boost's cost from the
 * player's money2 and records the boost id as active. GetMultiplier later turns a stored id back
 * into its multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public class OFBoosts {
    public class OFBoost
    {
        public int id;
        public int cost;
        public int multiplier;

        public JSON ToJSON()
        {
            JSON json = new JSON();
            json.fields.Add("kind", "win_multiplier");
            json.fields.Add("price_money2", cost);
            json.fields.Add("value", multiplier);
            return json;
        }
    }

    static OFBoosts m_current;
    public static OFBoosts current
    {
        get
        {
            // Created on first read, and every later read returns this same object, so edits to
            // its boosts list are seen by all callers.
            if (m_current == null) m_current = new OFBoosts();
            return m_current;
        }
    }

    public List<OFBoost> boosts = new List<OFBoost> ();

    public OFBoosts()
    {
        // Replaces the list built by the field initializer. Cost and multiplier both rise with id,
        // e.g. id 3 costs 10 and multiplies wins by 8.
        boosts = new List<OFBoost>()
        {
            new OFBoost() { id = 1, cost = 2, multiplier=2},
            new OFBoost() { id = 2, cost = 5, multiplier=4},
            new OFBoost() { id = 3, cost = 10, multiplier=8},
        };
    }

    public JSON GetBoosts()
    {
        var json = new JSON();
        foreach (var item in boosts)
        {
            json.fields.Add(item.id.ToString(), item.ToJSON());
        }
        return json;
    }

    public void BuyBoost(int id)
    {
        var boostItem = boosts.Find(b => b.id == id);
        // No balance check here; money2 can go negative, and an unknown id leaves boostItem null
        // and throws.
        OFPlayer.current.money2 -= boostItem.cost;
        // Only the id is stored, not the multiplier, so GetMultiplier must be called with it to
        // get the actual factor.
        OFPlayer.current.active_boost = id;
    }

    public float GetMultiplier(int id)
    {
        var boostItem = boosts.Find(b => b.id == id);
        return boostItem.multiplier;
    }
}
