namespace ELBERO.JALBELIO.Interfaces
{
    /// <summary>
    /// Its result is cached in DeviceInfoService.IsEmulator and sent with error reports.
    /// </summary>
    public interface IPlateformSpecificInterface
    {
        /// <summary>
        /// Determines if device is emulator or not
        /// </summary>
        bool IsEmulator();
    }
}
