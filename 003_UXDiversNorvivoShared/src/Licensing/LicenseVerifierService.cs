/*
 * Exposes the LicenseManager's static checks through ILicenseVerifier, with every method
 * forwarding directly and holding no state.
 */
namespace UXDivers.Norvivo.Shared.Licensing
{
    /// <summary>
    /// Class used to verify and initialize licenses.
    /// </summary>
    internal class LicenseVerifierService : ILicenseVerifier
    {
        /// <summary>
        /// This only checks that LicenseManager.Init has already succeeded and throws otherwise,
        /// except inside the previewer.
        /// </summary>
        public void Initialize()
        {
            LicenseManager.VerifyInitialized();
        }

        public void VerifyUIKitLicensed()
        {
            LicenseManager.VerifyUIKitInitialized();
        }

        public void VerifyControl(string name)
        {
            LicenseManager.VerifyControl(name);
        }

        public bool IsInsidePreviewer()
        {
            return LicenseManager.IsInsidePreviewer();
        }
    }
}
