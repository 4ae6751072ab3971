/*
 * Small shared utilities for turning keys into display text, concatenating arrays and picking
 * random colors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;

namespace Obberen.Util {
    public static class Helpers {

        /// <summary>
        /// Prefers the character the key types on the current layout. It falls back to the Keys
        /// enum name when that text is empty or when its first character is neither a letter, a
        /// digit nor punctuation, then forces fixed labels for the plus and Caps Lock keys.
        /// </summary>
        public static string RawKeyToString(Keys key) {
            string str = User32.Functions.GetCharsFromKeys(key, false, false);
            if (string.IsNullOrEmpty(str))
                str = key.ToString();
            // A lone letter is shown in upper case, so a typed 'a' is displayed as 'A'.
            if (str.Length == 1 && char.IsLetter(str[0]))
                str = str.ToUpper();
            if (!char.IsPunctuation(str[0]) && !char.IsLetterOrDigit(str[0]) && !char.IsPunctuation(str[0]))
                str = key.ToString();
            if (key == Keys.Oemplus)
                str = "+";
            if (key == Keys.Capital)
                str = "Caps Lock";
            return str;
        }

        public static List<string> RawKeysToList(Keys[] keys) {
            var list = new List<string>();
            foreach (var key in keys) {
                list.Add(RawKeyToString(key));
            }
            return list;
        }


        internal static T[] MergeArrays<T>(params T[][] arrays) {
            var list = new List<T>();
            foreach (T[] a in arrays) {
                list.AddRange(a);
            }
            return list.ToArray();
        }


        static Random random = new Random();
        internal static System.Drawing.Color GetRandomColor() {
            // Random.Next treats the upper bound as exclusive, so each channel falls between 0 and
            // 254.
            return System.Drawing.Color.FromArgb(random.Next(0, 255), random.Next(0, 255), random.Next(0, 255));
        }
    }
}
