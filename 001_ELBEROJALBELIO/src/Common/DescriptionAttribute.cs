/*
 * Attaches a text to an enum field, and Extensions.GetDescription reads it back.
 */
using System;

namespace ELBERO.JALBELIO.Common
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class DescriptionAttribute : Attribute
	{
		public string Value;

		public DescriptionAttribute(string value)
		{
			Value = value;
		}
	}
}
