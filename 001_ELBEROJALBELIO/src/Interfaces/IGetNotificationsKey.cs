/*
 * Supplies the key that DeviceInfoService stores as NotificationsId.
 */
namespace ELBERO.JALBELIO.Interfaces
{
    public interface IGetNotificationsKey
    {
        string GetNotificationsKey();
    }
}
