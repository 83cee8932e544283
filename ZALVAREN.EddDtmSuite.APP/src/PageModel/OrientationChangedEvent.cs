namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Raised when a page turns between portrait and landscape.
    /// </summary>
    public delegate void OrientationChangedEvent(bool isLandscape);
}
