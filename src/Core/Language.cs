/*
 * Loads the key/text table on the first Get, splitting each line at its first '=' only, so a text
 * may itself contain '=', and trimming both sides. Lines without '=' are dropped; a duplicate key
 * makes ToDictionary throw, and a missing key throws on lookup.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Core {

    /// <summary>
    /// The game's texts, from Resources/Language: one KEY=text a line.
    /// </summary>
    public static class Language {

        private static Dictionary<string, string> s_Texts;

        public static string Get(string key) {
            if (s_Texts == null) {
                s_Texts = Resources.Load<TextAsset>("Language").text.Split('\n')
                    .Where(line => line.Contains('='))
                    .Select(line => line.Split(new[] { '=' }, 2))
                    .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());
            }
            return s_Texts[key];
        }
    }
}
