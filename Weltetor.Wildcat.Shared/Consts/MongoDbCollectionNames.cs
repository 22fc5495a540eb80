/*
 * String constants for collection names; each is a literal equal to its member name, so renaming a
 * member leaves its value unchanged.
 */
namespace Weltetor.Wildcat.Shared.Consts;

public static class MongoDbCollectionNames
{
    public const string Printer = "Printer";
    public const string ProductGroup = "ProductGroup";
    public const string Tax = "Tax";
    public const string Tenant = "Tenant";
    public const string TenantUser = "TenantUser";
    public const string UpsellGroup = "UpsellGroup";
    public const string WayOfPayment = "WayOfPayment";
}
