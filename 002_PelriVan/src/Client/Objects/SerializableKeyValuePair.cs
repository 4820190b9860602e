namespace PelriVan.Client.Objects
{
    /// <summary>
    /// A key and its value, serialized as {"Key","Value"}; lists of them keep repeated keys.
    /// </summary>
    public class SerializableKeyValuePair
    {
        public SerializableKeyValuePair(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
