namespace Tools.Service.Contract.Common
{
    /// <summary>
    /// One entry of a selection list (language, mandator, salutation).
    /// </summary>
    public class IdDescription
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public bool IsSelected { get; set; }
    }
}
