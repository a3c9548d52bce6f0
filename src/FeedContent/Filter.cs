/*
 * Describes which installations a feed entry targets: site, central and client identifiers, a
 * version condition and per-product feature lists. On the local side Refresh copies these from the
 * main model. On the feed side they come from JSON and hold comma-separated lists or a condition
 * such as ">=2.0". Matches is called on the local filter with the feed filter as argument.
 */
using System;
using System.Runtime.Serialization;

namespace CustomBA.FeedContent
{
    [DataContract]
    public class Filter
    {
        [DataMember(EmitDefaultValue = false, Name = "site_id")]
        public string SiteID;
        [DataMember(EmitDefaultValue = false, Name = "central_id")]
        public string CentralID;
        [DataMember(EmitDefaultValue = false, Name = "client_id")]
        public string ClientID;
        [DataMember(EmitDefaultValue = false, Name = "products")]
        public ProductsFilter Products { get { if (m_products == null) m_products = new ProductsFilter(this, mainModel); return m_products; } set { m_products = value; } }
        private ProductsFilter m_products;
        [DataMember(EmitDefaultValue = false, Name = "version")]
        public string Version;

        private Content parent;
        private Models.MainModel mainModel;
        public Filter(Content _parent) {
            parent = _parent;
            // Takes the model from the parent, so a Filter built by Content's lazy getter shares
            // that Content's model, which is null for deserialized instances.
            mainModel = parent.MainModel;
        }

        public void Refresh()
        {
            if (mainModel != null)
            {
                SiteID = mainModel.SiteID;
                ClientID = mainModel.ClientID;
                CentralID = mainModel.CentralID;
                Version = mainModel.MyVersion.ToString();
                Products.Refresh();
            }
        }

        public bool IsEmpty()
        {
            return (String.IsNullOrWhiteSpace(ClientID) && String.IsNullOrWhiteSpace(CentralID) && String.IsNullOrWhiteSpace(SiteID) && String.IsNullOrWhiteSpace(Version) && Products.IsEmpty());
        }

        private void LogMessage(string msg)
        {
            if (mainModel != null)
                mainModel.LogMessage(String.Format("Filter : {0}", msg));
        }

        /// <summary>
        /// Reads the feed condition's operator prefix and compares System.Version values. An empty
        /// condition accepts any version. Any parse error, including an unparsable local Version,
        /// yields false.
        /// </summary>
        private bool VersionMatches(string other_version)
        {
            if (String.IsNullOrWhiteSpace(other_version))
                return true;

            try
            {
                LogMessage(String.Format("VersionMatches {0} and {1}", Version, other_version));
                Version thisVersion = new Version(Version);
                // ">=" is tested before ">" (and "<=" before "<") because ">=2.0" also starts with
                // ">", and Substring(1) would leave "=2.0", which does not parse.
                if (other_version.StartsWith(">="))
                    return thisVersion >= new Version(other_version.Substring(2));

                if (other_version.StartsWith(">"))
                    return thisVersion > new Version(other_version.Substring(1));

                if (other_version.StartsWith("<="))
                    return thisVersion <= new Version(other_version.Substring(2));

                if (other_version.StartsWith("<"))
                    return thisVersion < new Version(other_version.Substring(1));

                if (other_version.StartsWith("="))
                    return thisVersion == new Version(other_version.Substring(1));

                return thisVersion == new Version(other_version);
            }
            catch (Exception e)
            {
                LogMessage(String.Format("An error occurred in VersionMatches : {0}. Returning false.", e.Message));
                return false;
            }
        }

        public bool Matches(Filter other)
        {
            // Each identifier check uses MatchesCSV, so a feed ClientID of "12, 34" matches a
            // local "34", and an empty or "any" entry matches everything. A feed filter with no
            // criteria at all is still rejected by the final IsEmpty test.
            return Comparison.MatchesCSV(ClientID, other.ClientID)
                && Comparison.MatchesCSV(CentralID, other.CentralID)
                && Comparison.MatchesCSV(SiteID, other.SiteID)
                && Products.Matches(other.Products)
                && VersionMatches(other.Version)
                && (other.IsEmpty() == false);
        }
    }
}
