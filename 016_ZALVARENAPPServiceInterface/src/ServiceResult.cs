namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// Success is 0, so an unassigned ServiceResult reads as Success.
    /// </summary>
    public enum ServiceResult
    {
        Success = 0,
        Failure = 1
    }
}
