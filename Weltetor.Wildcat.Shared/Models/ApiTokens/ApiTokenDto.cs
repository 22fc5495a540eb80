/*
 * Read-only holder of one api token: the constructor copies each of its nine arguments unchanged
 * into a get-only property. Every value, including a null OutletId or Disabled, is therefore fixed
 * at creation, and IsDisabled and Disabled are stored independently as given.
 */
namespace Weltetor.Wildcat.Shared.Models.ApiTokens;

/// <summary>An api token of a tenant, optionally bound to an outlet.</summary>
public class ApiTokenDto
{
    public ApiTokenDto(Guid id, Guid tenantId, Guid? outletId, DateTime created, DateTime modified, DateTime? disabled, string name, Guid accessToken, bool isDisabled)
    {
        Id = id;
        TenantId = tenantId;
        OutletId = outletId;
        Created = created;
        Modified = modified;
        Disabled = disabled;
        Name = name;
        AccessToken = accessToken;
        IsDisabled = isDisabled;
    }

    public Guid Id { get; }
    public Guid TenantId { get; }
    public Guid? OutletId { get; }
    public DateTime Created { get; }
    public DateTime Modified { get; }
    public DateTime? Disabled { get; }
    public string Name { get; }
    public Guid AccessToken { get; }
    public bool IsDisabled { get; }
}
