/*
 * Expands a compact text spec into display text. "|||" separates lines, and "|" separates a format
 * string from its arguments. Each piece that starts with "@" is looked up through
 * Localization.Get, and other pieces pass through literally. Get picks the path by which
 * separators appear, GetTextMulti builds one formatted line, and GetTextSingle handles a single
 * piece.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 多语言支持，扩展原生方法.
/// </summary>
public class Localization2 
{
    public Localization2()
    {
    }

    /// <summary>
    /// Null or empty input comes back unchanged.
    /// </summary>
    public static string Get( string _str)
    {
        if (string.IsNullOrEmpty(_str))
        {
            return _str;
        }

        if (_str.IndexOf("|") > -1)
        {
            if (_str.IndexOf("|||") > -1)
            {
                // Each segment is expanded on its own; a segment without "|" falls to the default
                // case of GetTextMulti. The results go to ArrayExtensions.Join with a newline.
                var sub = _str.Split(new string[] { "|||" }, StringSplitOptions.None);

                List<String> ls = new List<string>();

                foreach (var s in sub)
                {
                    ls.Add(GetTextMulti(s));
                }

                return ArrayExtensions.Join(ls.ToArray(), "\n");

            }
            else
            {
                return GetTextMulti(_str);
            }

        }
        else
        {
            return GetTextSingle(_str);
        }
    }

    public static string GetTextMulti(string _str)
    {
        var subs = _str.Split('|');

        switch (subs.Length)
        {
            case 2:
                return string.Format(GetTextSingle(subs[0]), GetTextSingle(subs[1]));

            case 3:
                return string.Format(GetTextSingle(subs[0]), GetTextSingle(subs[1]), GetTextSingle(subs[2]));

            case 4:
                return string.Format(GetTextSingle(subs[0]), GetTextSingle(subs[1]), GetTextSingle(subs[2]), GetTextSingle(subs[3]));

            case 5:
                return string.Format(GetTextSingle(subs[0]), GetTextSingle(subs[1]), GetTextSingle(subs[2]), GetTextSingle(subs[3]), GetTextSingle(subs[4]));

            case 6:
                return string.Format(GetTextSingle(subs[0]), GetTextSingle(subs[1]), GetTextSingle(subs[2]), GetTextSingle(subs[3]), GetTextSingle(subs[4]), GetTextSingle(subs[5]));

            case 7:
                return string.Format(GetTextSingle(subs[0]), GetTextSingle(subs[1]), GetTextSingle(subs[2]), GetTextSingle(subs[3]), GetTextSingle(subs[4]), GetTextSingle(subs[5]), GetTextSingle(subs[6]));

            case 8:
                return string.Format(GetTextSingle(subs[0]), GetTextSingle(subs[1]), GetTextSingle(subs[2]), GetTextSingle(subs[3]), GetTextSingle(subs[4]), GetTextSingle(subs[5]), GetTextSingle(subs[6]), GetTextSingle(subs[7]));

            case 9:
                return string.Format(GetTextSingle(subs[0]), GetTextSingle(subs[1]), GetTextSingle(subs[2]), GetTextSingle(subs[3]), GetTextSingle(subs[4]), GetTextSingle(subs[5]), GetTextSingle(subs[6]), GetTextSingle(subs[7]), GetTextSingle(subs[8]));

            default:
                return GetTextSingle(subs[0]);
        }
    }

    public static string GetTextSingle(string _str)
    {
        // Only pieces beginning with "@" are keys; anything else, such as a numeric argument, is
        // returned as is.
        if (_str.StartsWith("@"))
        {
            return Localization.Get(_str, true);
        }
        return _str;
    }
}
