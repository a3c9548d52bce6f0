using System;
using System.Linq;

namespace CustomBA.FeedContent
{
    public static class Comparison
    {
        /// <summary>
        /// A feed value may list several accepted values separated by commas; any one match is
        /// enough. Empty or whitespace feed values go straight to Matches, so a blank value matches
        /// everything.
        /// </summary>
        public static bool MatchesCSV(string burnStr, string feedStr)
        {
            if (String.IsNullOrWhiteSpace(feedStr))
                return Matches(burnStr, (feedStr ?? "").Trim());

            foreach(string s in feedStr.Split(','))
            {
                if (Matches(burnStr, s.Trim()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// An empty feed value or "any" (in any case) matches even a missing local value; otherwise
        /// the comparison ignores case.
        /// </summary>
        public static bool Matches(String burnStr, String feedStr)
        {
            if (String.IsNullOrEmpty(feedStr))
                return true;

            if (String.Equals("any", feedStr, StringComparison.OrdinalIgnoreCase))
                return true;

            if (String.IsNullOrEmpty(burnStr))
                return false;

            return string.Equals(burnStr, feedStr, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// An empty local list matches only an empty feed list, while an empty feed list matches
        /// any local list.
        /// </summary>
        public static bool Matches(string[] burnStrings, string[] feedStrings)
        {
            if (burnStrings.Length == 0)
                return (feedStrings.Length == 0);

            if (feedStrings.Length == 0)
                return true;

            // we are only passed this far if neither array is empty.
            // if the filter starts with "any" then it matches.
            if (String.Equals(feedStrings[0], "any", StringComparison.OrdinalIgnoreCase))
                return true;

            // otherwise we need to check whether they have similar contents.
            return burnStrings.Intersect(feedStrings).Any();
        }
    }
}
