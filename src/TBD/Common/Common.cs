/*
 * Parses numbers with a 0 fallback, reads appSettings, and converts VNI-Windows text to Unicode;
 * the table conversion hands each string cell to the per-string converter, which maps characters
 * one at a time, then composes them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;

namespace TBD.Common
{
    public static class Common
    {
        /// <summary>The number in the text, or 0 when the text is not one.</summary>
        public static double ParseDouble(string s)
        {
            double value;
            // TryParse uses the current culture, so a number written with the other decimal sign
            // gives 0.
            return double.TryParse(s, out value) ? value : 0;
        }

        public static int ParseInt(string s)
        {
            int value;
            return int.TryParse(s, out value) ? value : 0;
        }

        /// <summary>The appSettings value of the program's config file.</summary>
        public static string GetAppKey(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        // VNI-Windows text read as Windows-1252: a mark letter after a vowel adds these combining marks.
        private static readonly Dictionary<char, string> VniMarks = new Dictionary<char, string>
        {
            { 'ù', "\u0301" }, { 'ø', "\u0300" }, { 'û', "\u0309" }, { 'õ', "\u0303" }, { 'ï', "\u0323" },
            { 'â', "\u0302" }, { 'á', "\u0302\u0301" }, { 'à', "\u0302\u0300" }, { 'å', "\u0302\u0309" }, { 'ã', "\u0302\u0303" }, { 'ä', "\u0302\u0323" },
            { 'ê', "\u0306" }, { 'é', "\u0306\u0301" }, { 'è', "\u0306\u0300" }, { 'ú', "\u0306\u0309" }, { 'ü', "\u0306\u0303" }, { 'ë', "\u0306\u0323" }
        };
        private const string VniVowels = "aeouyôöAEOUYÔÖ";
        private const string VniLetters = "ñÑôÔöÖòÒóÓæÆîÎ";
        /// <summary>
        /// Pairs by position with VniLetters, so both strings must keep the same length and order.
        /// </summary>
        private const string UnicodeLetters = "đĐơƠưƯịỊĩĨỉỈỵỴ";

        /// <summary>Converts every string cell of the table in place from VNI-Windows text to Unicode.</summary>
        public static void VNItoUNICODE(DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                foreach (DataColumn dc in dt.Columns)
                {
                    // The as cast gives null for DBNull and non-string values, which stay
                    // unchanged.
                    string s = dr[dc] as string;
                    if (s != null) dr[dc] = VNItoUNICODE(s);
                }
            }
        }

        private static string VNItoUNICODE(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                string marks;
                int letter = VniLetters.IndexOf(s[i]);
                // A mark letter counts as a mark only right after a vowel, and is lowered before
                // lookup so upper-case forms share entries; otherwise it falls through to the
                // letter table or is copied.
                if (i > 0 && VniVowels.IndexOf(s[i - 1]) >= 0 && VniMarks.TryGetValue(char.ToLowerInvariant(s[i]), out marks))
                    sb.Append(marks);
                else if (letter >= 0)
                    sb.Append(UnicodeLetters[letter]);
                else
                    sb.Append(s[i]);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
