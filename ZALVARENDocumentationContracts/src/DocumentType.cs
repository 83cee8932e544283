namespace ZALVAREN.Documentation.Contracts
{
    /// <summary>
    /// Kind of document, written into the document's keywords as text.
    /// </summary>
    public enum DocumentType
    {
        SilDocumentation,
        SilProofTest
    }
}
