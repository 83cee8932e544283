namespace NormeBex.Contracts.MENU.Enums
{
    /// <summary>
    /// Picks the layout of a contact row; SectionTitle marks a header.
    /// </summary>
    public enum ContactItemType
    {
        SectionTitle,
        ServicePhone,
        ServiceHotline,
        ServiceEmail,
        Website,
        ServiceRequest,
        InternalSales,
        Agent,
        Company
    }
}
