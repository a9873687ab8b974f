using System.Collections.Generic;
using UnityEngine;

public class OFLines {
    public class OFLine {
        public int id;
        public int[] pivots;

        public OFLine (JSON json) {
            id = json.ToInt ("id");
            pivots = json.ToArray<int> ("pivots");
        }

        /// <summary>
        /// The first loop takes the first non-wild symbol on the line, or keeps the wild if every
        /// position is wild. The second loop walks from reel 0 while each position is that symbol
        /// or wild, stopping at any symbol in no_wild_effect. The result is the zero-based index of
        /// the last matching reel: with wild W, line [W,5,5,3] gives symbol 5 and deep 2. A break
        /// on reel 0 also leaves 0.
        /// </summary>
        public int GetLineDeep (int[][] reelsResult, OFGameSettings settings, out int symbol)
        {
            int deep = 0;
            symbol = reelsResult [0] [pivots [0]];
            int i;
            for (i = 0; i < pivots.Length; i++) {
                if (reelsResult [i] [pivots [i]] != settings.wild) {
                    symbol = reelsResult [i] [pivots [i]];
                    break;
                }
            }
            int s2 = symbol;
            for (i = 0; i < pivots.Length; i++) {
                s2 = reelsResult [i] [pivots [i]];
                if (System.Array.IndexOf(settings.no_wild_effect,s2) >= 0) break;
                if ((s2 != symbol) && (s2 != settings.wild))
                    break;
                deep = i;
            }
            return deep;
        }

        /// <summary>
        /// Returns deep+1 reels with one row each, in the same [reel][rows] shape that
        /// CheckSymbolAnyPosition builds.
        /// </summary>
        public int[][] GetSymbolsByDeep (int deep)
        {
            int[][] result = new int[deep + 1][];
            for (int i = 0; i <= deep; i++) {
                result [i] = new int[] {
                    pivots [i]
                };
            }
            return result;
        }

    }

    OFLine[] lines_array;
    Dictionary<int, OFLine> lines = new Dictionary<int, OFLine> ();

    public OFLines (JSON[] arr) {
        var l = new List<OFLine>();
        for (int i = 0; i < arr.Length; i++) {
            var json = arr [i];
            var line = new OFLine (json);
            l.Add(line);
            // Dictionary.Add throws on a repeated line id.
            lines.Add (line.id, line);
        }
        lines_array = l.ToArray();
    }

    public List<OFWinCombination> CheckLines (int[][] reelsResult, OFGameState state, OFPayTable table, OFGameSettings settings)
    {
        var wins = new List<OFWinCombination> ();
        // Lines are fetched by id, so ids 1 to last_lines must all exist or the lookup throws.
        for (int i = 1; i <= state.last_lines; i++) {
            int symbol;
            int deep = lines [i].GetLineDeep (reelsResult, settings, out symbol);
            float ration = table.GetRation (symbol, deep);
            if (ration > 0) {
                OFWinCombination win = new OFWinCombination ();
                win.line = i;
                win.symbol = symbol;
                win.pos = lines [i].GetSymbolsByDeep (deep);
                // For example, a bet of 10 and a ratio of 5 give a win of 50.
                win.win = state.last_bet * ration;
                wins.Add (win);
            }
        }
        return wins;
    }

    /// <summary>
    /// pos gets one array per reel listing the rows holding the symbol, empty where it is absent.
    /// count sums all reels, and the result is whether it reaches min_count.
    /// </summary>
    public bool CheckSymbolAnyPosition (int symbol,int min_count, int[][] reelsResult, OFGameSettings settings, out int count, out int[][] pos)
    {
        count = 0;
        pos = new int[reelsResult.GetUpperBound(0)+1][];
        for (int i = 0; i <= reelsResult.GetUpperBound(0); i++) {
            var reel = new List<int>();
            for (int j = 0; j <= reelsResult[i].GetUpperBound(0); j++) {
                if (reelsResult[i][j] == symbol)
                {
                    count++;
                    reel.Add(j);
                }
            }
            pos[i] = reel.ToArray();
        }
        return count >= min_count;
    }
}
