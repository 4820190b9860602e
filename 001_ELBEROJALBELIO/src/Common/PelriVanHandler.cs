/*
 * Supplies the PelriVan error-reporting base class with this app's credentials, code language,
 * version and device details by overriding its value hooks.
 */
using PelriVan;
using PelriVan.Client;
using Constants = ELBERO.JALBELIO.Common.Constants;
using PelriVan.Client.Objects;
using System.Collections.Generic;
using ELBERO.JALBELIO.Services;

namespace ELBERO.JALBELIO.Common
{
	/// <summary>
	/// Supplies device and app details to error reports. The device values come from
	/// DeviceInfoService, so first use here triggers its dependency lookups.
	/// </summary>
	public class PelriVanHandler : BasePelriVanHandler<PelriVanHandler>
	{
		/// <summary>
		/// Passed to PelriVanCredentials.Create each time the base class asks for credentials.
		/// </summary>
		public static string Credentials = "YOUR_PELRIVAN_CREDENTIALS";

		public override string Environment
		{
			// Example: "Live - JALBELIO Mobile App".
			get { return $"{Constants.Environment} - JALBELIO Mobile App"; }
		}

		protected override PelriVanCredentials GetPelriVanCredentials()
		{
			return PelriVanCredentials.Create(Credentials);
		}

		protected override CodeLanguage GetCodeLanguage()
		{
			return CodeLanguage.CSharp;
		}

		protected override string GetApplicationVersion()
		{
			return CommonServices.GetApplicationVersion();
		}

		protected override string GetDeviceName()
		{
			return DeviceInfoService.ManufacturerInfo;
		}

		protected override string GetModelName()
		{
			return DeviceInfoService.ModelInfo;
		}

		protected override string GetOsVersion()
		{
			return DeviceInfoService.OsInfo;
		}

		/// <summary>
		/// Returns the same OsInfo string as GetOsVersion.
		/// </summary>
		protected override string GetOs()
		{
			return DeviceInfoService.OsInfo;
		}

		/// <summary>
		/// Returns the shared static dictionary itself, not a copy.
		/// </summary>
		protected override Dictionary<string, string> GetCustomValue()
		{
			return DeviceInfoService.DeviceInfoDictionary;
		}

		protected override string GetUserName()
		{
			return DeviceInfoService.UserNameInfo;
		}
	}
}
