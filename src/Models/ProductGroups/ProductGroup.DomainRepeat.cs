/*
 * Defines the MongoDB model for a product group, stored in the ProductGroup collection at version
 * 1.0. The constructor used by System.Text.Json copies every argument onto its property. Three
 * helpers read account ids from OutletSettings: one for a single outlet, one for all outlets, and
 * one for every entry of one outlet. Each helper returns null or an empty set when OutletSettings
 * is null, so callers need no null check of their own.
 */
using Weltetor.Wildcat.Domain.Abstractions.Databases;
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Domain.Abstractions.Enums;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Models.ProductGroups;

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "ProductGroup", Version = "1.0")]
public partial class ProductGroup : IArchiveModel
{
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
        IReadOnlyCollection<ProductGroupTax>? taxes,
        IReadOnlyCollection<ProductGroupOutletSettings>? outletSettings,
        IReadOnlyCollection<ProductGroupTag>? tags)
    {
        this.Id = id;
        this.Created = created;
        this.Modified = modified;
        this.TenantId = tenantId;
        this.Name = name;
        this.Deleted = deleted;
        this.Type = type;
        this.IsSystemProductGroup = isSystemProductGroup;
        this.Taxes = taxes;
        this.OutletSettings = outletSettings;
        this.Tags = tags;
    }

    /// <summary>
    /// Returns the AccountId of the first OutletSettings entry whose OutletId matches, or null. The
    /// result is also null when nothing matches or when the first match has no account. For
    /// example, with entries (O1, null) followed by (O1, A), this returns null, while
    /// GetAccountIds(O1) returns {A}.
    /// </summary>
    public Guid? GetAccountId(Guid outletId)
    {
        if (this.OutletSettings == null)
        {
            return null;
        }

        var outletSettings = this.OutletSettings.FirstOrDefault(settings => settings.OutletId == outletId);

        return outletSettings?.AccountId;
    }

    /// <summary>
    /// Collects every non-null AccountId across all outlets. The HashSet removes duplicates, so
    /// entries with accounts A, A and null give {A}.
    /// </summary>
    public HashSet<Guid> GetAccountIds()
    {
        if (this.OutletSettings == null)
        {
            return new HashSet<Guid>();
        }

        var accountIds = new HashSet<Guid>();

        foreach (var outletSettings in this.OutletSettings)
        {
            if (outletSettings.AccountId.HasValue)
            {
                accountIds.Add(outletSettings.AccountId.Value);
            }
        }

        return accountIds;
    }

    /// <summary>
    /// Works like GetAccountIds() but only over entries for outletId. Every matching entry adds its
    /// account, not just the first, and an outlet with no entries gives an empty set.
    /// </summary>
    public HashSet<Guid> GetAccountIds(Guid outletId)
    {
        if (this.OutletSettings == null)
        {
            return new HashSet<Guid>();
        }

        var accountIds = new HashSet<Guid>();

        foreach (var outletSettings in this.OutletSettings.Where(settings => settings.OutletId == outletId))
        {
            if (outletSettings.AccountId.HasValue)
            {
                accountIds.Add(outletSettings.AccountId.Value);
            }
        }

        return accountIds;
    }
}
