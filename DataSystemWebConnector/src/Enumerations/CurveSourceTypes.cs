/*
 * Numeric codes for kinds of curve source data; None and GlobalChangeCounter share the value 0, so
 * they compare equal.
 */
namespace DataSystemWebConnector.Enumerations
{
    public enum CurveSourceTypes
    {
        None = 0,
        GlobalChangeCounter = 0,
        MeasValDtm = 1,
        MeasValDevice = 2,
        EchoCurveDtm = 11,
        EchoCurveDevice = 12,
        Event = 31,
        Document = 41,
        Datafile = 51,
        Comment = 61,
        Note = 71,
        Impedance = 81
    }
}
