using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The typed commands, as the input NGUI's camera would send:
///   wait S                 run S seconds of frames
///   click NAME             OnClick on the object (refused while its button is disabled)
///   send NAME METHOD [ARG] call a method of the object's scripts, as a button wired to it would
///   press NAME / release NAME, drag NAME DX DY
///   tree                   the active objects, with each label's text and each dialog's data
///   promo TYPE [SECONDS]   show a promotion window (info, sale, discount, redirect) on options
///                          as the server would send them; a sale or discount lasts SECONDS (60)
///   server fail N | server stall on|off   (with --remote and the game-server stand-in)
///   quit
/// An object is named by its name or by a path of names ("Slot/Reel2").
/// </summary>
public static class Commands
{
    public static StubGameServer server;

    public static bool Execute(string line, TextWriter output)
    {
        string[] a = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return true;
        try
        {
            switch (a[0])
            {
                case "quit":
                    return false;
                case "wait":
                    EngineLoop.Run(Number(a[1]));
                    break;
                case "tree":
                    foreach (GameObject root in EngineLoop.Roots())
                        Tree(root.transform, 0, output);
                    break;
                case "click":
                    Clickable(a[1]).SendMessage("OnClick");
                    break;
                case "press":
                case "release":
                    Clickable(a[1]).SendMessage("OnPress", a[0] == "press");
                    break;
                case "drag":
                    Clickable(a[1]).SendMessage("OnDrag", new Vector2(Number(a[2]), Number(a[3])));
                    break;
                case "send":
                    Call(Find(a[1]), a[2], a.Length > 3 ? a[3] : null);
                    break;
                case "promo":
                    string packet = a[1] == "info" || a[1] == "redirect" ? "https://promo.example/news" : "coins_1";
                    string options = "{\"type\":\"" + a[1] + "\",\"background\":\"/promo/" + a[1] + ".png\",\"packet_name\":\"" + packet + "\",\"remain_time\":" + (a.Length > 2 ? a[2] : "60") + "}";
                    PromotionWindow.Show(new PromotionWindowData(new JSON("{\"options\":" + options + "}")));
                    break;
                case "server":
                    if (a[1] == "fail")
                        server.failNext = int.Parse(a[2]);
                    else
                        server.stall = a[2] == "on";
                    break;
                default:
                    output.WriteLine("error: unknown command " + a[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            output.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
        return true;
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            throw new Exception("no object " + name);
        return go;
    }

    static GameObject Clickable(string name)
    {
        GameObject go = Find(name);
        if (Transition.locked) throw new Exception("input is locked");
        UIButtonColor button = go.GetComponent<UIButtonColor>();
        if (button != null && !button.isEnabled)
            throw new Exception(name + " is disabled");
        return go;
    }

    /// <summary>
    /// Calls METHOD on the first script that has it; ARG becomes the parameter's type (an object
    /// parameter is found by name).
    /// </summary>
    public static void Call(GameObject go, string method, string arg)
    {
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null)
                continue;
            object[] args = null;
            if (arg != null)
            {
                Type t = m.GetParameters()[0].ParameterType;
                args = new object[] { t == typeof(GameObject) ? Find(arg) : t.IsEnum ? Enum.Parse(t, arg) : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture) };
            }
            m.Invoke(script, args);
            return;
        }
        throw new Exception("no method " + method + " on " + go.name);
    }

    static void Tree(Transform t, int depth, TextWriter output)
    {
        if (!t.gameObject.activeSelf)
            return;
        string text = new string(' ', depth * 2) + t.name;
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.enabled)
            text += " \"" + label.text + "\"";
        UIButtonColor button = t.GetComponent<UIButtonColor>();
        if (button != null && !button.isEnabled)
            text += " (disabled)";
        DialogBase dialog = t.GetComponent<DialogBase>();
        if (dialog != null)
            text += " {" + string.Join(", ", dialog.data.Select(d => d.Key + "=" + Show(d.Value))) + "}";
        output.WriteLine(text);
        for (int i = 0; i < t.childCount; i++)
            Tree(t.GetChild(i), depth + 1, output);
    }

    static string Show(object value)
    {
        if (value is IEnumerable && !(value is string))
            return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Show)) + "]";
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
