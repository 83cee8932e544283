/*
 * Outcome of a test; Unknown is the enum's default value.
 */
namespace ZALVAREN.Documentation.Contracts
{
    public enum TestResult
    {
        Unknown,
        Passed,
        Failed
    }
}
