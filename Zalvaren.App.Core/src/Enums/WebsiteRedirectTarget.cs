/*
 * Targets for a website redirect; ProductCatalog, with value 0, is the only one.
 */
namespace Zalvaren.App.Core.Enums
{
    public enum WebSiteRedirectTarget
    {
        ProductCatalog = 0
    }
}
