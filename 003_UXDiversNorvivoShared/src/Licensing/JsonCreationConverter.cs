using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UXDivers.Norvivo.Shared.Licensing
{
	/// <summary>
	/// Base for JSON object creators.
	/// </summary>
	/// <typeparam name="T">Type of object that will be created.</typeparam>
	abstract class JsonCreationConverter<T> : JsonConverter
	{
	#region abstract
		/// <summary>
		/// Creates a new object of type <typeparamref name="T"/>.
		/// </summary>
		protected abstract T Create(Type objectType, JObject jsonObject);
	#endregion

	#region JsonConverter
		public override bool CanConvert(Type objectType)
		{
			// Matches T and every subtype, so each element of a Feature array passes through
			// ReadJson.
			return typeof(T).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// The object is created from the "Kind" discriminator first and then populated, because
		/// the declared type is abstract or only a base.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Load JObject from stream
			var jObject = JObject.Load(reader);

			// Create target object based on JObject
			var target = Create(objectType, jObject);

			// Populate the object properties
			serializer.Populate(jObject.CreateReader(), target);

			return target;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// This converter only reads; serializing a license with it throws.
			throw new NotSupportedException();
		}
	#endregion
	}
}
