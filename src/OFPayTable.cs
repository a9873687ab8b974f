/*
 * Maps each symbol id to an array of payout ratios loaded from JSON, so OFLines can price a line
 * from its symbol and match depth.
 */
using System.Collections.Generic;
using UnityEngine;

public class OFPayTable {
    public class OFPayLine {
        public int id;
        public int[] ration;
        public string position;

        public OFPayLine (JSON json) {
            id = json.ToInt ("id");
            ration = json.ToArray<int> ("ration");
            position = json.ToString ("position");
        }
    }

    Dictionary<int, OFPayLine> lines = new Dictionary<int, OFPayLine> ();

    public OFPayTable (JSON[] arr) {
        for (int i = 0; i < arr.Length; i++) {
            var json = arr [i];
            OFPayLine line = new OFPayLine (json);
            lines.Add (line.id, line);
        }
    }

    /// <summary>
    /// An unknown symbol yields 0, which CheckLines treats as no win. Otherwise deep, the
    /// zero-based last matching reel, indexes ration directly, so it must be below the array's
    /// length.
    /// </summary>
    public float GetRation (int symbol_id, int deep) {
        if (!lines.ContainsKey (symbol_id))
            return 0f;
        return lines [symbol_id].ration [deep];
    }
}
