namespace NormeBex.Contracts.DIG.Models
{
    /// <summary>
    /// An entry in a list of refresh intervals; Description is the text for the user, and nothing
    /// here keeps it in step with the number.
    /// </summary>
    public class RefreshTimerInterval
    {
        /// <summary>
        /// The interval in seconds
        /// </summary>
        public int IntervalInSeconds { get; set; }

        /// <summary>
        /// The description of the interval
        /// </summary>
        public string Description { get; set; }
        
    }
}
