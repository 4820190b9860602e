/*
 * Turns each license feature JSON object into the concrete feature subclass named by its "Kind"
 * value, so the base converter can fill in the new instance's properties afterwards. The
 * kind-to-type table is built per converter instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UXDivers.Norvivo.Shared.Licensing
{
	/// <summary>
	/// Licensing feature json converter.
	/// </summary>
	class JsonFeatureConverter : JsonCreationConverter<License.Feature>
	{
		private Dictionary<string, System.Type> _Features;

		public JsonFeatureConverter()
		{
			_Features = new Dictionary<string, System.Type>()
			{
				{"UIKit", typeof(License.UIKitFeature)},
				{"Control", typeof(License.ControlFeature)}
			};
		}

		protected override License.Feature Create(Type objectType, JObject jsonObject)
		{
			var kind = jsonObject["Kind"].ToString();
			var featType = default(System.Type);
			if (_Features.TryGetValue(kind, out featType))
			{
				return (License.Feature)Activator.CreateInstance(featType);
			}
			// A Kind outside the table, such as "Other", aborts the whole license deserialization
			// here.
			throw new LicenseException("Unknown license feature found");
		}
	}
}
