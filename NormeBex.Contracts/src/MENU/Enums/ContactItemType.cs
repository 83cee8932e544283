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
        Company,
        // The contact pages switch on these names for the same rows.
        Service = ServicePhone,
        Hotline = ServiceHotline,
        CROHotline = ServiceRequest,
        Salesman1 = Agent,
        CompanyPhone = Company,
        Phone = ServicePhone,
        Mail = ServiceEmail
    }
}
