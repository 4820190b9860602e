/*
 * Sensor states sent with a sensor request; validation rejects NotSet.
 */
namespace PelriVan.Client
{
    public enum SensorType
    {
        NotSet = 1,
        CriticalError = 2,
        DegradedFunctionality = 4,
        Operational = 16
    }
}
