/*
 * Holds the fields shared by error and sensor requests and converts them to and from JSON with
 * Newtonsoft.Json. The constructor sets the NOT_SET environment and empty lists, and the handler
 * fills a request by calling the Add methods, which append to those lists or overwrite single
 * fields. SubmitAsync calls Validate before sending, and Serialize produces both the POST body and
 * the copy kept in the response. Subclasses add their own fields and supply ApiRoute, which picks
 * the endpoint but is left out of the JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelriVan.Client;
using Newtonsoft.Json;

namespace PelriVan.Client.Objects
{
    public abstract class PelriVanBaseRequest
    {
        [JsonIgnore]
        public abstract string ApiRoute { get; }

        public string Environment { get; set; }

        /// <summary>
        /// Newtonsoft's default enum handling writes this as a number, e.g. 1 for CSharp.
        /// </summary>
        public CodeLanguage Language { get; set; }

        public string Message { get; set; }

        public string Version { get; set; }

        public string MachineName { get; set; }

        public string RegionalSettings { get; set; }

        public PelriVanException PelriVanException { get; set; }

        public List<SerializableKeyValuePair> CustomValues { get; set; }
        
        public List<SerializableKeyValuePair> SystemInfo { get; set; }

        public List<SerializableKeyValuePair> UserValues { get; set; }


        /// <summary>
        /// The lists start empty so the Add methods can append without null checks.
        /// </summary>
        protected PelriVanBaseRequest()
        {
            this.Environment = ClientConstants.NOT_SET;
            this.Language = CodeLanguage.CSharp;
            this.SystemInfo = new List<SerializableKeyValuePair>();
            this.CustomValues = new List<SerializableKeyValuePair>();
            this.UserValues = new List<SerializableKeyValuePair>();
        }

        public virtual void Validate()
        {
            // Only the NOT_SET default fails; any other string, including null or empty, passes.
            if (this.Environment == ClientConstants.NOT_SET)
            {
                throw new Exception("Environment is not set!");
            }
        }

        /// <summary>
        /// Every property without JsonIgnore is written, null ones included.
        /// </summary>
        public string Serialize()
        {
            return SerializeJson();
        }

        /// <summary>
        /// The subclasses' static Deserialize methods use this to restore a request of their own
        /// type.
        /// </summary>
        protected static T Deserialize<T>(string serializedObject) where T : PelriVanBaseRequest
        {
            return JsonConvert.DeserializeObject<T>(serializedObject);
        }

        private string SerializeJson() // Any serialization should be made using this method
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Replaces any earlier exception; PelriVanException converts the whole inner chain.
        /// </summary>
        public virtual void AddException(Exception exception)
        {
            this.PelriVanException = new PelriVanException(exception);
        }

        public void AddMessage(string message)
        {
            this.Message = message;
        }

        public void AddCustomValue(string key, string value)
        {
            // Re-creates the list if a caller has set CustomValues to null.
            if (CustomValues == null)
                CustomValues = new List<SerializableKeyValuePair>();
            this.CustomValues.Add(new SerializableKeyValuePair(key, value));
        }

        /// <summary>
        /// The dictionary must not be null, since the foreach would throw; the handler always
        /// passes one. Each call appends, so passing the same key twice gives two entries.
        /// </summary>
        public void AddCustomValues(Dictionary<string,string> dictionary)
        {
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                AddCustomValue(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Entries with a null key or value are skipped, and the catch block swallows every
        /// exception, so this method never throws. Each call appends to SystemInfo rather than
        /// replacing it.
        /// </summary>
        public void AddSystemInfo(string version, string machineName = null, string regionalSetting = null, Dictionary<string, string> systemInfoValues = null)
        {
            try
            {
                this.Version = version;
                this.MachineName = machineName;
                this.RegionalSettings = regionalSetting;

                if (systemInfoValues != null && systemInfoValues.Any())
                {
                    foreach (KeyValuePair<string, string> systemInfoValue in systemInfoValues.Where(i => i.Key != null && i.Value != null))
                    {
                        this.SystemInfo.Add(new SerializableKeyValuePair(systemInfoValue.Key, systemInfoValue.Value));
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// A blank user name adds no user-name entry, and pairs with null values are skipped.
        /// </summary>
        public virtual void AddUserInfo(string userName, Dictionary<string, string> customUserValues = null)
        {
            if (!string.IsNullOrWhiteSpace(userName))
            {
                this.UserValues.Add(new SerializableKeyValuePair(ClientConstants.KEY_USER_NAME, userName));
            }
            if (customUserValues != null)
            {
                foreach(KeyValuePair<string,string> custUserValue in customUserValues.Where(i => i.Value != null))
                {
                    this.UserValues.Add(new SerializableKeyValuePair(custUserValue.Key, custUserValue.Value));
                }
            }
        }
    }
}
