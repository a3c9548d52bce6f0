using System;
using System.Runtime.Serialization;

namespace CustomBA.FeedContent
{
    [DataContract]
    public class Product
    {
        private Version m_version;
        public Version Version { get 
        {
            if (m_version == null)
            {
                m_version = new Version(String.IsNullOrWhiteSpace(str_version) ? "0.0.0.0" : str_version);
            }		 
            return m_version;
        } set { m_version = value; } }
        [DataMember(Name = "version")]   // we do this so that we don't get an extra xml element of the class's name when serializing.
        private string str_version = "";
    }
}
