namespace Zalvaren.App.Core.Enums
{
    /// <summary>
    /// Default and ZALVAREN share 0, so ToString or Enum parsing of 0 can yield either name.
    /// </summary>
    public enum EnvironmentType
    {
        Default = 0,
        ZALVAREN = 0,
        FullLabeler = 1,
        SoftLabelers = 2,

        // Names the callers compare against; Full and SoftLabeler are the same editions as
        // FullLabeler and SoftLabelers.
        Full = FullLabeler,
        SoftLabeler = SoftLabelers,
        ZalvarenVibration = 3,
        Coyote = 4,
        Fritscha = 5,
        EticketLabeler = 6,
        ETStandard = 7,
        PA = 8,
        Production = 9,
        PreProduction = 10,
        Debug = 11,
        DTMTestMode = 12,
        AppCenter = 13,
        Live = 14,
    }
}
