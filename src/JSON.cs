/*
 * Wraps a JSON object as a dictionary of plain .NET values, with lenient typed reads and a
 * serializer. Parsing goes through JsonDocument, and Read maps each element recursively: objects
 * become JSON, arrays become object[], and numbers become the narrowest of int, long or float that
 * holds them. The To* getters turn a missing key into 0, false, the empty string or an empty
 * object, mostly by way of ToNumber. The serialized property writes the fields back as JSON text
 * with invariant culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

/// <summary>
/// A JSON object: fields holds int, long, float, bool, string, JSON, null and arrays. Parsing hands
/// on to System.Text.Json; a key that is missing reads as the type's default.
/// </summary>
public class JSON
{
    public Dictionary<string, object> fields = new Dictionary<string, object>();

    public JSON()
    {
    }

    public JSON(string text)
    {
        // Null or empty text leaves no fields; malformed text throws from JsonDocument.Parse.
        if (string.IsNullOrEmpty(text))
            return;
        using (JsonDocument doc = JsonDocument.Parse(text))
        {
            // A root that is an array or a scalar is ignored, so the object keeps no fields.
            if (doc.RootElement.ValueKind == JsonValueKind.Object)
                fields = ((JSON)Read(doc.RootElement)).fields;
        }
    }

    static object Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var json = new JSON();
                foreach (var p in e.EnumerateObject())
                    json.fields[p.Name] = Read(p.Value);
                return json;
            case JsonValueKind.Array:
                var list = new List<object>();
                foreach (var item in e.EnumerateArray())
                    list.Add(Read(item));
                // Arrays are stored as object[], and ToArray converts them element by element.
                return list.ToArray();
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                int i;
                long l;
                // Numbers take the narrowest fit: 5 stays int, 5000000000 becomes long, and 2.5
                // becomes float, so fractions keep only float precision.
                if (e.TryGetInt32(out i)) return i;
                if (e.TryGetInt64(out l)) return l;
                return (float)e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    object Get(string key)
    {
        object value;
        return fields.TryGetValue(key, out value) ? value : null;
    }

    public int ToInt(string key)
    {
        // The cast truncates toward zero, so 2.9 reads as 2.
        return (int)ToNumber(Get(key));
    }

    public long ToLong(string key)
    {
        return (long)ToNumber(Get(key));
    }

    public float ToFloat(string key)
    {
        return (float)ToNumber(Get(key));
    }

    public bool ToBoolean(string key)
    {
        object v = Get(key);
        if (v is bool) return (bool)v;
        // A string is true only for "true" in any case or for "1". Other values go through
        // ToNumber and are true when not zero, so a missing key is false.
        if (v is string) return ((string)v).ToLowerInvariant() == "true" || (string)v == "1";
        return ToNumber(v) != 0;
    }

    public string ToString(string key)
    {
        object v = Get(key);
        // A missing key and a stored null both give the empty string, never null.
        if (v == null) return string.Empty;
        if (v is string) return (string)v;
        if (v is JSON) return ((JSON)v).serialized;
        // Numbers, booleans and arrays come back as their JSON text, e.g. 3 gives "3".
        return Write(v);
    }

    public JSON ToJSON(string key)
    {
        object v = Get(key);
        if (v is JSON) return (JSON)v;
        // A string field is parsed as embedded JSON text.
        if (v is string) return new JSON((string)v);
        // Anything else gives a new empty JSON, so chained reads such as ToJSON("a").ToInt("b")
        // give 0.
        return new JSON();
    }

    /// <summary>
    /// Reads an array that was parsed (object[]) or added in code (int[], JSON[], a list...).
    /// </summary>
    public T[] ToArray<T>(string key)
    {
        object v = Get(key);
        // An array stored with exactly the requested element type is returned as the same array
        // object, not a copy.
        if (v is T[]) return (T[])v;
        var result = new List<T>();
        // Strings are enumerable, so they are excluded here; a scalar or a missing key gives an
        // empty array.
        if (v is IEnumerable && !(v is string))
        {
            foreach (object item in (IEnumerable)v)
                result.Add(Convert<T>(item));
        }
        return result.ToArray();
    }

    static T Convert<T>(object item)
    {
        if (item is T) return (T)item;
        Type t = typeof(T);
        // Numbers convert through ToNumber, so a parsed int element read as float gives 3 for 3.
        if (t == typeof(int)) return (T)(object)(int)ToNumber(item);
        if (t == typeof(long)) return (T)(object)(long)ToNumber(item);
        if (t == typeof(float)) return (T)(object)(float)ToNumber(item);
        if (t == typeof(double)) return (T)(object)ToNumber(item);
        if (t == typeof(string)) return (T)(object)(item == null ? null : item.ToString());
        if (t == typeof(JSON) && item is string) return (T)(object)new JSON((string)item);
        // A nested array is read by wrapping the element in a temporary object and reusing
        // ToArray<int>, which turns object[] rows into int[].
        if (t == typeof(int[]))
        {
            var row = new JSON();
            row.fields["row"] = item;
            return (T)(object)row.ToArray<int>("row");
        }
        // Any other target type gives default(T), that is null or 0.
        return default(T);
    }

    static double ToNumber(object v)
    {
        if (v == null) return 0;
        if (v is bool) return (bool)v ? 1 : 0;
        if (v is string)
        {
            double d;
            // Invariant parsing reads "2.5" as 2.5 on any locale, and unparsable text gives 0.
            return double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }
        // Other numeric values, such as int, long or float, widen to double.
        if (v is IConvertible) return System.Convert.ToDouble(v, CultureInfo.InvariantCulture);
        return 0;
    }

    public string serialized
    {
        get { return Write(this); }
    }

    public override string ToString()
    {
        return serialized;
    }

    static string Write(object v)
    {
        var sb = new StringBuilder();
        Write(sb, v);
        return sb.ToString();
    }

    /// <summary>
    /// The order of the checks matters here. A string is tested before IEnumerable because strings
    /// are enumerable, and bool is tested before IConvertible so it is written as lowercase true or
    /// false.
    /// </summary>
    static void Write(StringBuilder sb, object v)
    {
        if (v == null)
        {
            sb.Append("null");
        }
        else if (v is JSON)
        {
            sb.Append('{');
            bool first = true;
            // Fields are written in the dictionary's enumeration order.
            foreach (var f in ((JSON)v).fields)
            {
                if (!first) sb.Append(',');
                first = false;
                Quote(sb, f.Key);
                sb.Append(':');
                Write(sb, f.Value);
            }
            sb.Append('}');
        }
        else if (v is string)
        {
            Quote(sb, (string)v);
        }
        else if (v is bool)
        {
            sb.Append((bool)v ? "true" : "false");
        }
        else if (v is IEnumerable)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in (IEnumerable)v)
            {
                if (!first) sb.Append(',');
                first = false;
                Write(sb, item);
            }
            sb.Append(']');
        }
        else if (v is float || v is double || v is decimal)
        {
            double d = System.Convert.ToDouble(v, CultureInfo.InvariantCulture);
            // NaN and the infinities cannot be written in JSON, so they become 0.
            if (double.IsNaN(d) || double.IsInfinity(d)) d = 0;
            // Round-trip format keeps the exact value, and formatting a float as a float avoids
            // the extra digits that widening would show: 0.1f writes as 0.1.
            sb.Append(v is float ? ((float)d).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
        }
        else if (v is IConvertible)
        {
            // The remaining convertible values, such as int or long, use invariant formatting.
            sb.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture));
        }
        else
        {
            // Any other object is written as its ToString text in quotes.
            Quote(sb, v.ToString());
        }
    }

    static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char ch in s)
        {
            if (ch == '"' || ch == '\\') sb.Append('\\').Append(ch);
            else if (ch == '\n') sb.Append("\\n");
            else if (ch == '\r') sb.Append("\\r");
            else if (ch == '\t') sb.Append("\\t");
            else if (ch < ' ') sb.Append("\\u").Append(((int)ch).ToString("x4"));
            else sb.Append(ch);
        }
        sb.Append('"');
    }
}
