/*
 * Device queries. DeviceInfoService resolves this contract through DependencyService to read
 * model, manufacturer, OS, user, language, country and time zone.
 */
namespace ELBERO.JALBELIO.Interfaces
{
	public interface IDeviceInfo
	{
		string GetDeviceModel();
		string GetDeviceManufacturer();
		string GetDeviceOsInfo();
		string GetDeviceInternalStorageInfo();
		string GetDeviceUserName();
		bool IsNetworkRoaming();
		string GetDeviceLanguage();
		string GetDeviceCountry();
		string GetDeviceTimeZone();
		float GetDeviceDisplayMetrics(int px);
	}
}
