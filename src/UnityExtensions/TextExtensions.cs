using System;
using System.Globalization;
using UnityEngine;

namespace UnityExtensions
{
    // Localised and formatted text.
    public static class TextExtensions
    {
        public static string Get(this string key)
        {
            return Text.Get(key);
        }

        public static string FormatUsing(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        // Whole number with thousands separators: 12345 -> "12,345".
        public static string Format(this int value)
        {
            return value.ToString("N0");
        }

        public static string Format(this float value)
        {
            return value.ToString("N0");
        }

        public static int RoundToInt(this float value)
        {
            return Mathf.RoundToInt(value);
        }

        // Date and short time as the language writes them (iso: "en", "ar", "zh-Hans", ...).
        public static string FormatByLocale(this DateTime time, string iso)
        {
            return time.ToString("g", CultureInfo.GetCultureInfo(iso));
        }
    }
}
