/*
 * Carries a product group record and answers which account ids its per-outlet settings name. The
 * three lookups read only OutletSettings, never Accounts or Taxes, and treat a null
 * OutletSettings, which an older document without the element binds to, as having no accounts.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.Enums;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "ProductGroup", Version = "1.1")]
public partial class ProductGroup : IArchiveModel, ICacheableDto, IVersionableDto
{
    /// <inheritdoc />
    public IArchiveMetadata? ArchiveMetadata { get; set; }

    public IReadOnlyCollection<ProductGroupAccount> Accounts { get; }

    [JsonConstructor]
    public ProductGroup(
        Guid id,
        DateTime created,
        DateTime modified,
        Guid tenantId,
        string name,
        DateTime? deleted,
        ProductGroupTypes type,
        bool isSystemProductGroup,
        IReadOnlyCollection<ProductGroupTax> taxes,
        IReadOnlyCollection<ProductGroupAccount> accounts,
        IReadOnlyCollection<ProductGroupOutletSettings> outletSettings,
        IReadOnlyCollection<ProductGroupTag> tags)
    {
        Id = id;
        Created = created;
        Modified = modified;
        TenantId = tenantId;
        Name = name;
        Deleted = deleted;
        Type = type;
        IsSystemProductGroup = isSystemProductGroup;
        this.Taxes = taxes;
        this.Accounts = accounts;
        OutletSettings = outletSettings;
        Tags = tags;
    }

    /// <summary>
    /// Returns the AccountId of the first settings entry for the outlet, or null when there are no
    /// settings, no entry or an entry without an account; with entries (O1, none) then (O1, B),
    /// GetAccountId(O1) is null while GetAccountIds(O1) is {B}.
    /// </summary>
    public Guid? GetAccountId(Guid outletId)
    {
        if (OutletSettings == null)
        {
            return null;
        }

        var settings = OutletSettings.FirstOrDefault(settings => settings.OutletId == outletId);

        return settings?.AccountId;
    }

    /// <summary>
    /// Collects each distinct non-null AccountId across all outlets into a new set the caller may
    /// change; empty when none.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        if (OutletSettings == null)
        {
            return [];
        }

        var accountIds = new HashSet<Guid>();

        foreach (var settings in OutletSettings)
        {
            if (settings.AccountId.HasValue)
            {
                accountIds.Add(settings.AccountId.Value);
            }
        }

        return accountIds;
    }

    /// <summary>
    /// Like GetAccountIds() but limited to entries for that outlet, taking all of them rather than
    /// only the first.
    /// </summary>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        if (OutletSettings == null)
        {
            return [];
        }

        var accountIds = new HashSet<Guid>();

        foreach (var settings in OutletSettings.Where(settings => settings.OutletId == outletId))
        {
            if (settings.AccountId.HasValue)
            {
                accountIds.Add(settings.AccountId.Value);
            }
        }

        return accountIds;
    }
}
