/*
 * Reads typed values from a JSON token by key and returns the caller's default when the node or
 * key is missing. The numeric readers take integer and float tokens directly and otherwise scan
 * the text for the first digit (or a minus sign, for whole numbers), then parse from there, so
 * leading characters are skipped. When a parse fails after that scan, the result is 0 rather than
 * the default, because TryParse always overwrites its out value.
 */
using System;
using System.Globalization;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JsonHelper
{
    public static string GetString(JToken node, string key, string defaultVal = "")
    {
        if (node == null || node[key] == null)
            return defaultVal;
        // String tokens come back without quotes. Other types use JToken.ToString, so objects and
        // arrays return their indented JSON text.
        if (node[key].Type == JTokenType.String)
            return (string)node[key];
        return node[key].ToString();
    }

    public static float GetFloat(JToken node, string key, float defaultVal = 0.0f)
    {
        if (node == null || node[key] == null)
            return defaultVal;

        string temp = string.Empty;
        if (node[key].Type == JTokenType.String)
        {
            temp = (string)node[key];
        }
        else
        {
            temp = node[key].ToString(Formatting.None);
        }

        // Skips leading non-digits, so "x12.5" parses as 12.5. Text with no digit at all returns
        // the default.
        int i = 0;
        for (; i < temp.Length; i++)
        {
            if (Char.IsDigit(temp[i])) //if the character is a number
            {
                break;
            }
        }

        if (i >= temp.Length)
            return defaultVal;

        if (i > 0)
        {
            temp = temp.Substring(i);
        }
        float val = defaultVal;
        // AllowThousands lets "1,250.5" read as 1250.5. Text that still fails, such as "1.2.3",
        // yields 0.
        float.TryParse(temp, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val);
        return val;
    }

    public static int GetInt(JToken node, string key, int defaultVal = 0)
    {
        if (node == null || node[key] == null)
            return defaultVal;

        // Integer tokens are cast directly and floats are truncated. Strings go through the text
        // scan below.
        if (node[key].Type == JTokenType.Integer)
            return (int)node[key];
        if (node[key].Type == JTokenType.Float)
            return (int)(double)node[key];

        string temp = string.Empty;
        if (node[key].Type == JTokenType.String)
        {
            temp = (string)node[key];
        }
        else
        {
            temp = node[key].ToString();
        }

        int i = 0;
        for (; i < temp.Length; i++)
        {
            // A minus sign also starts the number, so "-7" keeps its sign and "id-3" reads as -3.
            if (Char.IsDigit(temp[i]) || temp[i] == '-') //if the character is a number
            {
                break;
            }
        }

        if (i >= temp.Length)
            return defaultVal;

        if (i > 0)
        {
            temp = temp.Substring(i);
        }

        int val = defaultVal;
        // This overload accepts no decimal point, so "4.5" fails and returns 0.
        int.TryParse(temp, out val);
        return val;
    }

    public static long GetLong(JToken node, string key, long defaultVal = 0)
    {
        if (node == null || node[key] == null)
            return defaultVal;

        if (node[key].Type == JTokenType.Integer)
            return (long)node[key];
        if (node[key].Type == JTokenType.Float)
            return (long)(double)node[key];

        // String tokens have no separate branch here; ToString on a string value gives its raw
        // text, so the same scan applies.
        string temp = node[key].ToString();
        int i = 0;
        for (; i < temp.Length; i++)
        {
            if (Char.IsDigit(temp[i]) || temp[i] == '-') //if the character is a number
            {
                break;
            }
        }

        if (i >= temp.Length)
            return defaultVal;

        if (i > 0)
        {
            temp = temp.Substring(i);
        }
        long val = defaultVal;
        long.TryParse(temp, out val);
        return val;
    }

    public static bool GetBool(JToken node, string key, bool defaultVal = false)
    {
        if (node == null || node[key] == null)
            return defaultVal;

        // Integers map 0 to false and any other value to true. All other token types go through
        // the JToken bool conversion.
        if (node[key].Type == JTokenType.Integer)
            return ((int)node[key] == 0 ? false : true);
        return (bool)node[key];
    }

    public static Color GetColor(JToken node, string key, Color defaultVal)
    {
        string strVal = GetString(node, key, string.Empty);
        // Expects exactly six hex digits in RRGGBB order with no '#'. For example, "FF8000" gives
        // (1, 0.502, 0, 1) at full alpha, and any parse error returns the default.
        if (strVal.Length != 6)
            return defaultVal;
        try
        {
            byte r = byte.Parse(strVal.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(strVal.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(strVal.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

            return new Color(r / 255.0f, g / 255.0f, b / 255.0f, 1.0f);
        }
        catch (Exception)
        {

        }
        return defaultVal;
    }
}
