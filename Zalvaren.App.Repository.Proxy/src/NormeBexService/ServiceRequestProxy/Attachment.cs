namespace Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy
{
    /// <summary>
    /// One file in a multipart upload; its FileName becomes the part's file name.
    /// </summary>
    public class Attachment
    {
        /// <summary>
        ///     Name of the attached file
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        ///     Content of the attached file
        /// </summary>
        public byte[] FileContent { get; set; }
    }
}
