/*
 * Device status codes 0 to 4, plus code 5 for a value changed by the user.
 */
namespace DataSystemWebConnector.Enumerations
{
    public enum ExtendedNamurIcon
    {
        DeviceOk = 0,
        DeviceUnderTest = 1,
        DeviceMaintenanceRequired = 2,
        DeviceOffSpecification = 3,
        DeviceFailure = 4,
        ValueChangedByUser = 5
    }
}
