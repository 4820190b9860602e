// Stand-in for the UI kit's OnOrientationDouble: a size per idiom and orientation, given as a binding.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UXDivers.Norvivo.Shared
{
	/// <summary>
	/// Gives the value for the device: <see cref="PortraitPhone"/> on a phone,
	/// <see cref="PortraitTablet"/> on a tablet, <see cref="Default"/> on any other idiom. No
	/// orientation is reported here, so the portrait values apply.
	/// </summary>
	public class OnOrientationDouble : IMarkupExtension<Binding>
	{
		public double Default { get; set; }

		public double PortraitPhone { get; set; }

		public double LandscapePhone { get; set; }

		public double PortraitTablet { get; set; }

		public double LandscapeTablet { get; set; }

		/// <summary>A binding to the value; <paramref name="serviceProvider"/> is not used and may be null.</summary>
		public Binding ProvideValue(IServiceProvider serviceProvider)
		{
			var value = Device.Idiom == TargetIdiom.Phone ? PortraitPhone
				: Device.Idiom == TargetIdiom.Tablet ? PortraitTablet
				: Default;
			return new Binding(Binding.SelfPath, source: value);
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
		{
			return ProvideValue(serviceProvider);
		}
	}
}
