/*
 * Tests how a feed's filter is matched against the local filter. The base Comparison rules for
 * single strings, comma lists and arrays are checked first, and then Filter.Matches is checked
 * over site, client and central ids, version ranges and per-product feature lists. Content is
 * built from JSON in every test, and the Json helper lets the test data use single quotes.
 */
using CustomBA.FeedContent;
using Xunit;

namespace CustomBA.Tests
{
    public class FeedContentTests
    {
        // The JSON is written with ' for " to keep it readable.
        private static Content Json(string json)
        {
            return Content.CreateFeedContentFromJSON(json.Replace('\'', '"'));
        }

        /// <summary>
        /// Argument order matters because matching is one-sided: the first JSON is the local filter
        /// and the second is the feed's filter, which holds the wildcards and lists.
        /// </summary>
        private static bool FilterMatches(string local, string feed)
        {
            return Json(local).Filter.Matches(Json(feed).Filter);
        }

        /// <summary>
        /// A fully filled local filter, so each feed test can show which one criterion decides the
        /// result.
        /// </summary>
        private const string Local =
            "{'filter':{'site_id':'S1','client_id':'C1','central_id':'X1','version':'2.1','products':{'core':['all']}}}";

        /// <summary>
        /// A null local value matches only an empty or ANY feed value. An empty local value does
        /// not match "x", and the comparison ignores case.
        /// </summary>
        [Theory]
        [InlineData(null, "", true)]
        [InlineData(null, "ANY", true)]
        [InlineData("", "x", false)]
        [InlineData("abc", "ABC", true)]
        public void Matches_String(string local, string feed, bool expected)
        {
            Assert.Equal(expected, Comparison.Matches(local, feed));
        }

        /// <summary>
        /// A blank feed list matches any local value. Feed items are trimmed and compared ignoring
        /// case, so "b" matches "a, B".
        /// </summary>
        [Theory]
        [InlineData("x", " ", true)]
        [InlineData("b", "a, B", true)]
        [InlineData("b", "a,c", false)]
        public void MatchesCSV(string local, string feed, bool expected)
        {
            Assert.Equal(expected, Comparison.MatchesCSV(local, feed));
        }

        /// <summary>
        /// An empty feed array matches anything, and an ANY item does too. Otherwise a single
        /// shared item is enough, as with "b" in both {"a","b"} and {"c","b"}. An empty local array
        /// fails against a non-empty feed.
        /// </summary>
        [Theory]
        [InlineData(new string[0], new string[0], true)]
        [InlineData(new string[0], new[] { "a" }, false)]
        [InlineData(new[] { "a" }, new string[0], true)]
        [InlineData(new[] { "a" }, new[] { "ANY", "b" }, true)]
        [InlineData(new[] { "a", "b" }, new[] { "c", "b" }, true)]
        public void Matches_Array(string[] local, string[] feed, bool expected)
        {
            Assert.Equal(expected, Comparison.Matches(local, feed));
        }

        /// <summary>
        /// This case passes because of the spaces and lower case in "S0, s1", the lower-case "any",
        /// a central_id missing from the feed, a "&gt;=" range and an "any" feature list.
        /// </summary>
        [Fact]
        public void Filter_MatchesWhenEveryCriterionMatches()
        {
            Assert.True(FilterMatches(Local,
                "{'filter':{'site_id':'S0, s1','client_id':'any','version':'>=2.0','products':{'core':['any']}}}"));
        }

        /// <summary>
        /// A single mismatched id rejects the filter even when the feed names nothing else.
        /// </summary>
        [Theory]
        [InlineData("{'filter':{'site_id':'S2'}}")]
        [InlineData("{'filter':{'client_id':'C2'}}")]
        [InlineData("{'filter':{'central_id':'X2'}}")]
        public void Filter_RejectsOtherId(string feed)
        {
            Assert.False(FilterMatches(Local, feed));
        }

        /// <summary>
        /// A feed filter with no criteria at all is not treated as a wildcard.
        /// </summary>
        [Fact]
        public void Filter_EmptyFeedFilterNeverMatches()
        {
            Assert.False(FilterMatches(Local, "{'filter':{}}"));
        }

        /// <summary>
        /// With a local version of 2.1, an operator prefix compares against it. A bare version must
        /// be equal, and "2.x" is not read as a pattern.
        /// </summary>
        [Theory]
        [InlineData(">=2.1", true)]
        [InlineData(">2.1", false)]
        [InlineData("<=2.1", true)]
        [InlineData("<2.1", false)]
        [InlineData("=2.1", true)]
        [InlineData("2.0", false)]
        [InlineData("2.x", false)]
        public void Filter_Version(string feed, bool expected)
        {
            Assert.Equal(expected, FilterMatches("{'filter':{'version':'2.1'}}", "{'filter':{'version':'" + feed + "'}}"));
        }

        [Theory]
        [InlineData("core")]
        [InlineData("client")]
        [InlineData("central")]
        [InlineData("Redmon64")]
        [InlineData("editor")]
        [InlineData("emis_proxy")]
        public void ProductsFilter_EveryListMustMatch(string list)
        {
            // Both sides are identical apart from the one feature, so any list whose features
            // differ is enough to reject the whole filter.
            string Side(string feature) => "{'filter':{'site_id':'S1','products':{'" + list + "':['" + feature + "']}}}";
            Assert.False(FilterMatches(Side("a"), Side("b")));
        }

        [Fact]
        public void MatchesJSON_MalformedGivesFalse()
        {
            // Malformed JSON gives false instead of throwing.
            Assert.False(new Content().MatchesJSON("{\"filter\":"));
        }
    }
}
