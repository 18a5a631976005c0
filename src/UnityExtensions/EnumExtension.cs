/*
 * Converts names, letters and numbers to enum values and back, casting the boxed result to the
 * enum type.
 */
using System;

namespace UnityExtensions
{
    public static class EnumExtension
    {
        public static T ToEnum<T>(this string name) where T : struct
        {
            // Matching is case-sensitive, and a name that is not a member throws
            // ArgumentException.
            return (T)Enum.Parse(typeof(T), name);
        }

        public static T ToEnum<T>(this int value) where T : struct
        {
            // Any int is accepted, even one that no member names.
            return (T)Enum.ToObject(typeof(T), value);
        }

        // A one-letter name: 'r' -> rps.r.
        public static T ToEnum<T>(this char letter) where T : struct
        {
            return (T)Enum.Parse(typeof(T), letter.ToString());
        }

        public static int ToInt(this Enum value)
        {
            return Convert.ToInt32(value);
        }
    }
}
