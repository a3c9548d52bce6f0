/*
 * Per-product feature lists that narrow which installations a feed entry targets. Refresh fills
 * the local instance with the features the main model reports for six products. Matches compares
 * each list with the feed's list through Comparison.Matches, and every list must pass.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace CustomBA.FeedContent
{
    [DataContract]
    public class ProductsFilter
    {
        /// <summary>
        /// Each getter replaces null with an empty array, so callers never see null and
        /// serialization writes [] instead of leaving the key out.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "core")]
        public string[] Core { get { if (m_core == null) m_core = new string[0]; return m_core; } set { m_core = value; } }
        private string[] m_core;
        [DataMember(EmitDefaultValue = false, Name = "client")]
        public string[] Client { get { if (m_client == null) m_client = new string[0]; return m_client; } set { m_client = value; } }
        private string[] m_client;
        [DataMember(EmitDefaultValue = false, Name = "central")]
        public string[] Central  { get { if (m_central == null) m_central = new string[0]; return m_central; } set { m_central = value; } }
        private string[] m_central;
        /// <summary>
        /// This JSON key is "Redmon64" with a capital R, unlike the other keys, so feed text must
        /// use that spelling for this list.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "Redmon64")]
        public string[] Redmon64 { get { if (m_redmon64 == null) m_redmon64 = new string[0]; return m_redmon64; } set { m_redmon64 = value; } }
        private string[] m_redmon64;
        [DataMember(EmitDefaultValue = false, Name = "editor")]
        public string[] Editor { get { if (m_editor == null) m_editor = new string[0]; return m_editor; } set { m_editor = value; } }
        private string[] m_editor;
        [DataMember(EmitDefaultValue = false, Name = "emis_proxy")]
        public string[] EmisProxy { get { if (m_emisProxy == null) m_emisProxy = new string[0]; return m_emisProxy; } set { m_emisProxy = value; } }
        private string[] m_emisProxy;

        private Filter parent;
        private Models.MainModel mainModel;
        public ProductsFilter(Filter _parent, Models.MainModel _mainModel)
        {
            parent = _parent;
            mainModel = _mainModel;
        }

        public void Refresh()
        {
            if (mainModel != null)
            {
                Core = mainModel.Products[Enums.Products.core].GetFeatures();
                Client = mainModel.Products[Enums.Products.client].GetFeatures();
                Central = mainModel.Products[Enums.Products.central].GetFeatures();
                Redmon64 = mainModel.Products[Enums.Products.redmon64].GetFeatures();
                Editor = mainModel.Products[Enums.Products.editor].GetFeatures();
                EmisProxy = mainModel.Products[Enums.Products.emis_proxy].GetFeatures();
            }
        }

        private bool IsEmpty(string[] array)
        {
            return (array == null) || (array.Length == 0);
        }

        /// <summary>
        /// True only if all six lists are empty; Filter.IsEmpty depends on this result.
        /// </summary>
        public bool IsEmpty()
        {
            return IsEmpty(Core)
                && IsEmpty(Client)
                && IsEmpty(Central)
                && IsEmpty(Redmon64)
                && IsEmpty(Editor)
                && IsEmpty(EmisProxy);
        }

        /// <summary>
        /// The rules for each product are these. An empty local list matches only an empty feed
        /// list. An empty feed list matches anything. A feed list starting with "any" matches.
        /// Otherwise one shared entry is enough, compared case-sensitively by Intersect. For
        /// example, local ["a","b"] with feed ["b"] passes, but local [] with feed ["any"] fails.
        /// </summary>
        public bool Matches(ProductsFilter other)
        {
            return Comparison.Matches(Core, other.Core)
                && Comparison.Matches(Client, other.Client)
                && Comparison.Matches(Central, other.Central)
                && Comparison.Matches(Redmon64, other.Redmon64)
                && Comparison.Matches(Editor, other.Editor)
                && Comparison.Matches(EmisProxy, other.EmisProxy);
        }


        /// <summary>
        /// Serializes only this filter to UTF-8 JSON, the same way Content.ToJSON does.
        /// </summary>
        public string ToJSON()
        {
            System.IO.MemoryStream mem_stream = new System.IO.MemoryStream();
            new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(ProductsFilter)).WriteObject(mem_stream, this);
            byte[] json = mem_stream.ToArray();
            mem_stream.Close();
            return Encoding.UTF8.GetString(json, 0, json.Length);
        }
    }
}
