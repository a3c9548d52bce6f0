/*
 * Holds this installer's own filter and product state and compares it with a feed entry given as
 * JSON. MatchesJSON turns the feed text into a second Content through CreateFeedContentFromJSON.
 * Matches then needs two things: the feed's filter must accept the local filter, and the feed must
 * offer a newer version of an installed product. The local instance gets the main model and is
 * filled by Refresh. The deserialized one has no model, because DataContractJsonSerializer does
 * not run constructors.
 */
using System;
using System.Linq;
using System.Text;
using System.Timers;
using System.Security.Cryptography;
using System.IO;
using CustomBA.Models;

using System.Windows;
using System.Windows.Controls;

using Microsoft.Tools.WindowsInstallerXml;
using System.Windows.Threading;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;



namespace CustomBA.FeedContent
{
    [DataContract]
    public class Content
    {
        /// <summary>
        /// Created on first read, so Filter is never null even when the JSON has no "filter" key.
        /// Because the getter never returns null, serialization always writes that key.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "filter")]
        public Filter Filter { get { if (m_filter == null) m_filter = new Filter(this); return m_filter; } set { m_filter = value; } }
        private Filter m_filter;
        [DataMember(EmitDefaultValue = false, Name = "products")]
        public Products Products { get { if (m_products == null) m_products = new Products(this, MainModel); return m_products; } set { m_products = value; } }
        private Products m_products;
        [DataMember(EmitDefaultValue = false, Name = "message")]
        public string Message { get; private set; }

        public bool IsEmpty()
        {
            return Filter.IsEmpty();
        }

        private void LogMessage(string msg)
        {
            if (MainModel != null)
                MainModel.LogMessage(msg);
        }

        public bool MatchesJSON(string json)
        {
            try {
                return Matches(CreateFeedContentFromJSON(json));
            }
            catch(Exception e)
            {
                // Any failure here is logged with the input text and treated as no match. That
                // includes malformed JSON, or a result that is not a Content, which makes Matches
                // throw on its null argument.
                LogMessage(String.Format("An error occurred while matching the JSON \"{0}\" : {1}", json, e.Message));
                return false;
            }
        }

        public bool Matches(Content other)
        {
            bool localUpdatesAvailable = Products.AreUpdatesToInstalledProducts(other.Products);
            LogMessage(String.Format("Compare {0} to {1}, AreUpdatesToInstalledProducts = {2}", ToJSON(), other.ToJSON(), localUpdatesAvailable));

            // Filter.Matches is still evaluated when no update is available, since & does not
            // short-circuit.
            return Filter.Matches(other.Filter) & localUpdatesAvailable ;
        }

        public Models.MainModel MainModel { get; private set; }

        public Content()
        {
            MainModel = null;
        }

        public Content(Models.MainModel mainModel)
        { 
            MainModel = mainModel;
            Refresh();
        }

        public void Refresh()
        {
            Filter.Refresh();
        }

        public string ToJSON()
        {
            MemoryStream mem_stream = new MemoryStream();
            new DataContractJsonSerializer(typeof(Content)).WriteObject(mem_stream, this);
            byte[] json = mem_stream.ToArray();
            mem_stream.Close();
            return Encoding.UTF8.GetString(json, 0, json.Length);
        }
        public static Content CreateFeedContentFromJSON(string json)
        {
            MemoryStream mstream = new MemoryStream(Encoding.UTF8.GetBytes(json));
            DataContractJsonSerializer feed_content_serializer = new DataContractJsonSerializer(typeof(Content));
            Content other = feed_content_serializer.ReadObject(mstream) as Content;
            mstream.Close();
            return other;
        }
    }
}
