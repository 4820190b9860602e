/*
 * Reads device details once from platform services resolved through DependencyService, when the
 * class is first used. It keeps them in static fields and in a dictionary that error reports
 * consume. Initialisers run from top to bottom, so DependencyInfo must stay above the fields that
 * call it. The dictionary must stay last because it copies values that were already read.
 */
using System.Collections.Generic;
using ELBERO.JALBELIO.Interfaces;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Common
{
	public static class DeviceInfoService
	{
		private static readonly IDeviceInfo DependencyInfo = DependencyService.Get<IDeviceInfo>();

		public static readonly string ModelInfo = DependencyInfo.GetDeviceModel();
		public static readonly string ManufacturerInfo = DependencyInfo.GetDeviceManufacturer();
		public static readonly string OsInfo = DependencyInfo.GetDeviceOsInfo();
		public static readonly string UserNameInfo = DependencyInfo.GetDeviceUserName();
		public static readonly string CountryInfo = DependencyInfo.GetDeviceCountry();
		public static readonly string LanguageInfo = DependencyInfo.GetDeviceLanguage();
		public static readonly string TimeZoneInfo = DependencyInfo.GetDeviceTimeZone();
        public static bool IsEmulator = DependencyService.Get<IPlateformSpecificInterface>().IsEmulator();
	    /// <summary>
	    /// Read at the same time as the other fields but left out of DeviceInfoDictionary.
	    /// </summary>
	    public static readonly string NotificationsId = DependencyService.Get<IGetNotificationsKey>().GetNotificationsKey();
        
		/// <summary>
		/// Keys are fixed names, and IsEmulator is stored as "True" or "False".
		/// </summary>
		public static readonly Dictionary<string, string> DeviceInfoDictionary = new Dictionary<string, string>
		{
            {"IsEmulator", IsEmulator.ToString() }, 
            {"ModelInfo", ModelInfo},
			{"ManufacturerInfo", ManufacturerInfo},
			{"OsInfo", OsInfo},
			{"UserNameInfo", UserNameInfo},
			{"TimeZoneInfo", TimeZoneInfo},
			{"LanguageInfo", LanguageInfo},
			{"CountryInfo", CountryInfo}
		};
	}
}
