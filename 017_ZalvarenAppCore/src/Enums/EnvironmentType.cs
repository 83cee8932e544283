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
    }
}
