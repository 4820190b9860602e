/*
 * Property bag for details of a web request carried by an error request; its collections are lists
 * of key-value pairs rather than dictionaries. Nothing is initialised, so unset arrays and lists
 * stay null and Newtonsoft writes them as null, while the booleans default to false.
 */
using System.Collections.Generic;

namespace PelriVan.Client.Objects
{
    public class PelriVanRequestData
    {
        public PelriVanRequestData()
        { }

        public string[] AcceptTypes { get; set; }

        public string AnonymousID { get; set; }

        public string Browser { get; set; }

        public string ClientCertificate { get; set; }

        public string HttpMethod { get; set; }

        public bool IsAuthenticated { get; set; }

        public bool IsLocal { get; set; }

        public bool IsSecureConnection { get; set; }

        public string PhysicalPath { get; set; }

        public string Url { get; set; }

        public string UserHostAddress { get; set; }

        public List<SerializableKeyValuePair> Cookies { get; set; }

        public List<SerializableKeyValuePair> Form { get; set; }

        public List<SerializableKeyValuePair> Files { get; set; }

        public List<SerializableKeyValuePair> Headers { get; set; }

        public List<SerializableKeyValuePair> QueryString { get; set; }

        public List<SerializableKeyValuePair> ServerVariables { get; set; }
    }
}
