/*
 * Holds reel strips parsed from a JSON array and produces a spin result by taking a random window
 * from each strip that wraps past the end. ToJSON rebuilds the same array shape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OFReels
{
    OFReel[] reels;

    public OFReels(JSON[] arr)
    {
        var l = new List<OFReel>();
        for (int i = 0; i < arr.Length; i++)
        {
            l.Add(new OFReel(arr[i]));
        }
        reels = l.ToArray();
    }

    public JSON[] ToJSON()
    {
        var l = new JSON[reels.Length];
        for (int i = 0; i < reels.Length; i++)
        {
            l[i] = reels[i].ToJSON();
        }
        return l;
    }

    public int[][] GetSpinResult()
    {
        var data = new int[reels.Length][];
        for (int i = 0; i < reels.Length; i++)
        {
            // One row per reel, in reel order, each row holding that reel's visible symbols.
            data[i] = reels[i].GetRandomRange();
        }
        return data;
    }

    public class OFReel
    {
        public int id;
        public int size;
        public int[] slot;

        public OFReel(JSON json)
        {
            id = json.ToInt("id");
            size = json.ToInt("size");
            slot = json.ToArray<int>("slot");
        }

        public JSON ToJSON()
        {
            var json = new JSON();
            json.fields.Add("id", id);
            json.fields.Add("size", size);
            json.fields.Add("slot", slot);
            return json;
        }

        /// <summary>
        /// Picks a start index r from 0 to slot.Length-1, since Random.Range excludes the upper int
        /// bound. It then copies size consecutive entries and wraps past the end: with 5 slots, r =
        /// 3 and size 3, the indices are 3, 4, 0.
        /// </summary>
        public int[] GetRandomRange()
        {
            var d = new int[size];
            var l = slot.Length;
            var r = UnityEngine.Random.Range(0, l);
            for (int i = 0; i < size; i++)
            {
                if (r + i >= l)
                {
                    d[i] = slot[r + i - l];
                }
                else
                {
                    d[i] = slot[r + i];
                }
            }
            return d;
        }
    }
}
