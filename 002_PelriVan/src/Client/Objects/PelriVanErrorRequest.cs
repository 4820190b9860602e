/*
 * Error request posted to the /Error route; it adds a subject, a message type, the logged-in user
 * and web request data to the shared fields.
 */
using System;
using PelriVan.Client;
using Newtonsoft.Json;

namespace PelriVan.Client.Objects
{
    public class PelriVanErrorRequest : PelriVanBaseRequest
    {
        [JsonIgnore]
        public override string ApiRoute => "/Error";

        /// <summary>
        /// These defaults fill a request built without arguments or by deserialization. Environment
        /// stays NOT_SET, so Validate fails until it is set.
        /// </summary>
        public PelriVanErrorRequest()
        {
            this.Version = "0.0.0.0";
            this.MachineName = ClientConstants.NOT_SET;
            this.RegionalSettings = ClientConstants.NOT_SET;
            this.MessageType = MessageType.Error;
        }

        public PelriVanErrorRequest(string environment, MessageType messageType) : this()
        {
            Environment = environment;
            this.MessageType = messageType;
        }

        public string Subject { get; set; }

        public MessageType MessageType { get; set; }

        public string LoggedInUser { get; set; }

        public PelriVanRequestData PelriVanRequestData { get; set; }

        public override void Validate()
        {
            base.Validate();
        }

        public static PelriVanErrorRequest Deserialize(string serializedObject)
        {
            return Deserialize<PelriVanErrorRequest>(serializedObject);
        }

        public void AddSubject(string subject)
        {
            this.Subject = subject;
        }

        /// <summary>
        /// Subject becomes the innermost exception's type and message, e.g. "IOException: disk
        /// full", and replaces any subject set earlier.
        /// </summary>
        public override void AddException(Exception exception)
        {
            base.AddException(exception);
            this.Subject = PelriVanException.GetFirstExceptionMessage(this.PelriVanException);
        }

        /// <summary>
        /// The user name goes to LoggedInUser and null is passed to the base, so UserValues gets no
        /// user-name entry.
        /// </summary>
        public override void AddUserInfo(string userName, System.Collections.Generic.Dictionary<string, string> customUserValues = null)
        {
            LoggedInUser = userName;
            base.AddUserInfo(null, customUserValues);
        }
    }
}
