/*
 * Describes a named reel-spin animation profile covering directions, speed, timing, bounce, win
 * display and feature flags, with defaults from field initializers. It converts that profile to
 * and from JSON. Parse overwrites every field from one mode object. The static helpers turn an
 * array of name-keyed objects into a flat list of modes, and back again.
 */
using System.Collections.Generic;
using UnityEngine;

public class OFSpinMode
{
    public string name;
    /// <summary>
    /// The array defaults hold five entries; Parse replaces them with whatever length the JSON
    /// array has.
    /// </summary>
    public int[] directions = new[] { 1, 1, 1, 1, 1 };
    public int spinSpeed = 12;
    public int spinDuration = 2000;
    public int[] spinStartDelay = new[] { 0, 0, 0, 0, 0 };
    public int spinStartAcceleration = 300;
    public float spinAccelerationRatio = 0.1f;

    public int spinStopDeceleration = 500;
    public float spinDecelerationRatio = 0.5f;
    /// <summary>
    /// The default stop delays rise by 200 per entry, so the fifth is 800.
    /// </summary>
    public int[] spinStopDelay = new[] { 0, 200, 400, 600, 800 };

    public int bounceDuration = 400;
    public int bounceImpositionPxl = 60;
    public int bounceStopDuration = 400;
    public int bounceStopImpositionPxl = 60;


    public bool canSpin = true;
    public bool canStop = true;

    /// <summary>
    /// A default instance, so ToJSON works on a mode that was never parsed.
    /// </summary>
    public WinSpinMode win = new WinSpinMode();

    public bool useAnticipation = true;

    public class WinSpinMode
    {
        public bool show_all_win_lines = true;
        public int time_all_win_lines = 2000;
        public bool show_win_animations = true;
        public bool loop_single_win_lines = true;

        /// <summary>
        /// Keeps the field-initializer values declared above.
        /// </summary>
        public WinSpinMode()
        {

        }

        /// <summary>
        /// Every flag and the time value are read from the JSON, replacing the defaults.
        /// </summary>
        public WinSpinMode(JSON json)
        {
            show_all_win_lines = json.ToBoolean("show_all_win_lines");
            time_all_win_lines = json.ToInt("time_all_win_lines");
            show_win_animations = json.ToBoolean("show_win_animations");
            loop_single_win_lines = json.ToBoolean("loop_single_win_lines");
        }

        public JSON GetWinJSON()
        {
            var json = new JSON();
            json.fields.Add("show_all_win_lines", show_all_win_lines);
            json.fields.Add("time_all_win_lines", time_all_win_lines);
            json.fields.Add("show_win_animations", show_win_animations);
            json.fields.Add("loop_single_win_lines", loop_single_win_lines);
            return json;
        }
    }

    /// <summary>
    /// Uses the same keys Parse reads, so values round-trip through ToJSON then Parse. name is not
    /// written here; the static ToJSON uses it as the wrapping key.
    /// </summary>
    public JSON ToJSON()
    {
        var json = new JSON();
        json.fields.Add("directions", directions);
        json.fields.Add("spinSpeed", spinSpeed);
        json.fields.Add("spinDuration", spinDuration);
        json.fields.Add("spinStartDelay", spinStartDelay);
        json.fields.Add("spinStartAcceleration", spinStartAcceleration);
        json.fields.Add("spinAccelerationRatio", spinAccelerationRatio);
        json.fields.Add("spinStopDeceleration", spinStopDeceleration);
        json.fields.Add("spinDecelerationRatio", spinDecelerationRatio);
        json.fields.Add("spinStopDelay", spinStopDelay);

        json.fields.Add("bounceDuration", bounceDuration);
        json.fields.Add("bounceImpositionPxl", bounceImpositionPxl);
        json.fields.Add("bounceStopDuration", bounceStopDuration);
        json.fields.Add("bounceStopImpositionPxl", bounceStopImpositionPxl);

        json.fields.Add("canSpin", canSpin);
        json.fields.Add("canStop", canStop);

        json.fields.Add("win", win.GetWinJSON());

        json.fields.Add("useAnticipation", useAnticipation);
        return json;
    }

    /// <summary>
    /// name is left untouched here; ParseSpinModesJSON sets it.
    /// </summary>
    public void Parse(JSON json)
    {
        directions = json.ToArray<int>("directions");
        spinSpeed = json.ToInt("spinSpeed");
        spinDuration = json.ToInt("spinDuration");
        spinStartDelay = json.ToArray<int>("spinStartDelay");
        spinStartAcceleration = json.ToInt("spinStartAcceleration");
        spinAccelerationRatio = json.ToFloat("spinAccelerationRatio");
        spinStopDeceleration = json.ToInt("spinStopDeceleration");
        spinDecelerationRatio = json.ToFloat("spinDecelerationRatio");
        spinStopDelay = json.ToArray<int>("spinStopDelay");

        bounceDuration = json.ToInt("bounceDuration");
        bounceImpositionPxl = json.ToInt("bounceImpositionPxl");
        bounceStopDuration = json.ToInt("bounceStopDuration");
        bounceStopImpositionPxl = json.ToInt("bounceStopImpositionPxl");
        canSpin = json.ToBoolean("canSpin");
        canStop = json.ToBoolean("canStop");
        // The win object is rebuilt from the nested win JSON rather than updated in place.
        win = new WinSpinMode(json.ToJSON("win"));
        useAnticipation = json.ToBoolean("useAnticipation");
    }

    /// <summary>
    /// One array element may hold several modes: every key becomes a mode name, and its value is
    /// cast to JSON and parsed. For example, [{a:{...}}, {b:{...}, c:{...}}] yields three modes.
    /// </summary>
    public static OFSpinMode[] ParseSpinModesJSON(JSON[] arr)
    {
        var l = new List<OFSpinMode>();
        for (int i = 0; i < arr.Length; i++)
        {
            var fl = arr[i].fields;
            foreach (var item in fl)
            {
                var sm = new OFSpinMode();
                sm.name = item.Key;
                sm.Parse((JSON)item.Value);
                l.Add(sm);
            }
        }
        return l.ToArray();
    }

    /// <summary>
    /// Produces the inverse shape with one single-key object per mode, so modes grouped in one
    /// input element come back split across separate elements.
    /// </summary>
    public static JSON[] ToJSON(OFSpinMode[] arr)
    {
        var l = new JSON[arr.Length];
        for (int i = 0; i < arr.Length; i++)
        {
            var json = new JSON();
            json.fields.Add(arr[i].name, arr[i].ToJSON());
            l[i] = json;
        }
        return l;
    }
}
