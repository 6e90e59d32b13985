// Project class (was missing): text helper of the Gen A game list parser; a game's description comes with markup tags.
using System.Text.RegularExpressions;

namespace ValbeTia.Lobby.Model
{
    public static class Node
    {
        public static string StripTags(string text)
        {
            return string.IsNullOrEmpty(text) ? text : Regex.Replace(text, "<[^>]*>", string.Empty);
        }
    }
}
