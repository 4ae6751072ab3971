/*
 * Translates between Keys values and short display names for digits, modifier keys and OEM
 * punctuation keys, and leaves other keys to the Keys enum name or KeysConverter. It also splits
 * run-together labels into words.
 */
using System;
using System.Windows.Forms;
using System.Linq;

namespace Obberen.Util {
    internal class KeyConvert {

        /// <summary>
        /// Listed keys get fixed labels, such as D5 to "5" and LMenu to "LAlt"; any other key
        /// returns its enum name, so Keys.F5 gives "F5".
        /// </summary>
        internal static string KeyToString(Keys key) {
            switch (key) {
                case Keys.D0: return "0";
                case Keys.D1: return "1";
                case Keys.D2: return "2";
                case Keys.D3: return "3";
                case Keys.D4: return "4";
                case Keys.D5: return "5";
                case Keys.D6: return "6";
                case Keys.D7: return "7";
                case Keys.D8: return "8";
                case Keys.D9: return "9";
                case Keys.Oemtilde: return "Tilde";
                case Keys.RControlKey: return "RCtrl";
                case Keys.LControlKey: return "LCtrl";
                case Keys.RWin: return "RWin";
                case Keys.LWin: return "LWin";
                case Keys.LMenu: return "LAlt";
                case Keys.RMenu: return "RAlt";
                case Keys.LShiftKey: return "LShift";
                case Keys.RShiftKey: return "RShift";
                case Keys.OemSemicolon: return "Semicolon";
                case Keys.OemQuestion: return "Question";
                case Keys.OemOpenBrackets: return "Open Brackets";
                case Keys.OemCloseBrackets: return "Close Brackets";
                case Keys.OemPipe: return "Pipe";
                case Keys.OemQuotes: return "Quotes";
                case Keys.Oem8: return "Backslash";
                case Keys.OemMinus: return "Minus";
                case Keys.OemPeriod: return "Period";
                case Keys.Oemcomma: return "Comma";
                case Keys.Capital: return "Caps Lock";
                default:
                    return key.ToString();
            }
        }

        /// <summary>
        /// Reverses most labels from KeyToString and also accepts a backtick for the tilde key.
        /// Labels this switch does not list, including "0" to "9", "LWin" and "RWin", are parsed by
        /// the shared KeysConverter.
        /// </summary>
        internal static Keys StringToKey(string str) {
            switch (str) {
                case "LShift":
                    return Keys.LShiftKey;
                case "RShift":
                    return Keys.RShiftKey;
                case "Semicolon":
                    return Keys.OemSemicolon;
                case "Question":
                    return Keys.OemQuestion;
                case "Tilde":
                    return Keys.Oemtilde;
                case "Open Brackets":
                    return Keys.OemOpenBrackets;
                case "Pipe":
                    return Keys.OemPipe;
                case "Close Brackets":
                    return Keys.OemCloseBrackets;
                case "Quotes":
                    return Keys.OemQuotes;
                case "Backslash":
                    return Keys.Oem8;
                case "RCtrl":
                    return Keys.RControlKey;
                case "LCtrl":
                    return Keys.LControlKey;
                case "Minus":
                    return Keys.OemMinus;
                case "Period":
                    return Keys.OemPeriod;
                case "Comma":
                    return Keys.Oemcomma;
                case "LAlt":
                    return Keys.LMenu;
                case "RAlt":
                    return Keys.RMenu;
                case "Caps Lock":
                    return Keys.Capital;
                case "`":
                    return Keys.Oemtilde;
                default:
                    return (Keys)KeyConvert.kc.ConvertFromString(str);
            }
        }

        /// <summary>
        /// Inserts a space before every upper-case letter except the first character, so
        /// "GoogleImages" becomes "Google Images"; digits never get a space because char.IsUpper is
        /// false for them.
        /// </summary>
        internal static string SpaceCombined(string str) {
            string s = "";
            for (int i = 0; i < str.Length; i++) {
                var c = str[i];
                if (i > 0 && char.IsLetterOrDigit(c) && char.IsUpper(c))
                    s += " ";
                s += c;
            }
            return s;
        }

        /// <summary>
        /// Used for spacing an Instant Search Type if needed.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        internal static string SpaceInstantSearchType(string str) {
            // The check is case-sensitive, so only labels containing "Google" exactly are spaced,
            // and "Bing" comes back unchanged.
            if (!str.Contains("Google"))
                // No need to space.
                return str;
            return SpaceCombined(str);
        }

        /// <summary>
        /// Static field initializers run before any static method of the class is first used, so
        /// StringToKey can use kc even though it is declared last.
        /// </summary>
        static KeysConverter kc = new KeysConverter();
    }

}
