using System;

namespace UXDivers.Norvivo.Shared
{
	public partial class License
	{
		/// <summary>
		/// The features the license grants; filled from its JSON "Features" array.
		/// </summary>
		public Feature[] Features { get; set; }

		/// <summary>
		/// A licensed feature; the JSON "Kind" tells which one.
		/// </summary>
		public abstract class Feature
		{
			public string Name { get; set; }

			public bool BoundToApp { get; set; }

			public string Kind { get; set; }
		}

		/// <summary>
		/// The kit itself, bound to one Android app and valid until its expiration date.
		/// </summary>
		public class UIKitFeature : Feature
		{
			public string AppNameAndroid { get; set; }

			public string PackageNameAndroid { get; set; }

			public DateTime ExpirationDate { get; set; }
		}

		/// <summary>
		/// One control of the kit.
		/// </summary>
		public class ControlFeature : Feature
		{
			public string ControlName { get; set; }
		}
	}

	/// <summary>
	/// Thrown when the license is missing, invalid or does not cover what is used.
	/// </summary>
	public class LicenseException : Exception
	{
		public LicenseException(string message)
			: base(message)
		{
		}

		public LicenseException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}

namespace UXDivers.Norvivo.Shared.Licensing
{
	/// <summary>
	/// Checks the kit makes on the license once it has been initialized.
	/// </summary>
	internal interface ILicenseVerifier
	{
		void Initialize();

		void VerifyUIKitLicensed();

		void VerifyControl(string name);

		bool IsInsidePreviewer();
	}

	/// <summary>
	/// Holds the verifier the kit uses after a license has been accepted.
	/// </summary>
	internal static class LicenseVerifier
	{
		internal static ILicenseVerifier Verifier { get; private set; }

		/// <summary>
		/// Creates the verifier and initializes it; throws unless LicenseManager is initialized.
		/// </summary>
		internal static void Initialize()
		{
			Verifier = new LicenseVerifierService();
			Verifier.Initialize();
		}

		internal static Exception CreateKitNotInitializedException()
		{
			return new LicenseException("The kit license has not been initialized. Call License.Init before using the kit.");
		}
	}
}
