using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

using Android.App;

namespace UXDivers.Norvivo.Shared
{
	/// <summary>
	/// Handles the license of an application
	/// </summary>
	public partial class License
	{
		/// <summary>
		/// Initializes the kit license using a manifest resource of the calling assembly named
		/// <paramref name="resourceName"/>.
		/// </summary>
		/// <param name="activity">Activity.</param>
		/// <param name="resourceName">Resource name.</param>
		/// <exception cref="LicenseException">If there is an error with the license.</exception>
		public static void Init(Activity activity, string resourceName)
		{
			// GetCallingAssembly resolves to the assembly that called this overload, so the
			// resource is looked up there rather than in this library.
			Init(activity, Assembly.GetCallingAssembly(), resourceName);
		}

		/// <summary>
		/// Initializes the kit license using an <paramref name="assembly"/> manifest resource named
		/// <paramref name="resourceName"/>.
		/// </summary>
		/// <exception cref="LicenseException">If there is an error with the license.</exception>
		public static void Init(Activity activity, Assembly assembly, string resourceName)
		{
			var license = default(string);
			var got = false;
			try
			{
				// Any failure here, including a missing resource, is wrapped as a LicenseException
				// so callers only ever see that type.
				using (var stream = assembly.GetManifestResourceStream(resourceName))
					using (var reader = new StreamReader(stream))
					license = reader.ReadToEnd();
			}
			catch (Exception e)
			{
				throw new LicenseException("Error reading license.", e);
			}

			// An empty resource is rejected before validation, which keeps the Failed flag in
			// LicenseManager unset.
			if (string.IsNullOrEmpty(license))
				throw new LicenseException("License is empty");

			got = false;
			string cause;
			try
			{
				// Exceptions from validation are wrapped; a false result instead carries the
				// reason in cause.
				got = Licensing.LicenseManager.Init(activity, license, out cause);
			}
			catch (Exception e)
			{
				throw new LicenseException("Internal license validation error.", e);
			}
			if (!got)
				throw new LicenseException(cause);
		}
	}
}
