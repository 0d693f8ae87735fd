// Stand-in for the crosstales Bad Word Filter: a small built-in English list, matched case-insensitively as whole words (plus common endings such as -s, -ing, -ty) and masked with '*'.
using System.Text.RegularExpressions;
using UnityEngine;

namespace Crosstales.BWF
{
    public class BWFManager : MonoBehaviour
    {
        static readonly string[] english =
        {
            "fuck", "motherfuck", "shit", "bullshit", "bitch", "bastard", "asshole", "arsehole", "cunt", "dick", "dickhead", "cock",
            "prick", "pussy", "twat", "wanker", "slut", "whore", "piss", "crap", "damn", "bollocks", "douchebag", "jackass"
        };

        static readonly Regex pattern = new Regex(@"\b(?:" + string.Join("|", english) + @")(?:\w?(?:s|es|er|ers|ing|ed|y))?\b",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public static string ReplaceAll(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return pattern.Replace(text, m => new string('*', m.Length));
        }
    }
}
